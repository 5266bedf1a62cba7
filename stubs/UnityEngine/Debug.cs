// Stand-in for Unity's UnityEngine.Debug and its logger: messages go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        void Log(object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;

        public void Log(object message)
        {
            Debug.Log(message);
        }
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();

        public static ILogger unityLogger
        {
            get { return s_Logger; }
        }

        public static ILogger logger
        {
            get { return s_Logger; }
        }

        public static bool isDebugBuild
        {
            get { return true; }
        }

        internal static void Write(LogType type, string text, string stack)
        {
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

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, Text(message), null);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args), null);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, Text(message), null);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args), null);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), null);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, Text(message), null);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args), null);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
            Console.Error.WriteLine(exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed", null);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, Text(message), null);
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void Break()
        {
        }
    }
}
