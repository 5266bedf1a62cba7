// Stand-in for Unity's UnityEngine.Debug and its logger: messages go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();

        public static ILogger unityLogger
        {
            get { return s_Logger; }
        }

        internal static void Write(LogType type, string text, string stack)
        {
            // Exceptions are printed even with logging off, whereas Unity's logger also drops
            // LogException when logEnabled is false.
            if (!s_Logger.logEnabled && type != LogType.Exception)
            {
                return;
            }
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            if (type == LogType.Log || type == LogType.Warning)
            {
                Console.Out.WriteLine(prefix + text);
            }
            else
            {
                Console.Error.WriteLine(prefix + text);
            }
            // The stack trace is empty for Log, LogWarning and LogError, where Unity passes the
            // caller's trace to logMessageReceived.
            Application.RaiseLog(text, stack ?? "", type);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
            Console.Error.WriteLine(exception.StackTrace);
        }
    }
}
