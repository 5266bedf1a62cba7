// Stand-in for Unity's UnityEngine.PlayerPrefs: a key-value store kept in a plain text file (one "type<TAB>key<TAB>value" line per key).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Path;
        static bool s_Hooked;
        static string s_TempPath;

        // The file the store is kept in; setting it reads that file (if any) in place of the current values.
        public static string FilePath
        {
            get { return s_Path ?? Path.Combine(Directory.GetCurrentDirectory(), "player.prefs"); }
            set
            {
                s_Path = value;
                // Unity's PlayerPrefs has no settable location; here, setting one drops the values
                // held in memory without saving them, then reads the new file, or starts empty if
                // that file does not exist.
                Load();
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    Load();
                }
                return s_Values;
            }
        }

        internal static void UseFreshTempFile()
        {
            // Unity's PlayerPrefs has no such call; here each call deletes the file the previous
            // call made, if any, and points the store at a new, empty file under the system temp
            // folder, so values set before are gone.
            if (s_TempPath != null && File.Exists(s_TempPath))
            {
                File.Delete(s_TempPath);
            }
            s_TempPath = Path.Combine(Path.GetTempPath(), "playerprefs-" + Guid.NewGuid().ToString("N") + ".prefs");
            s_Path = s_TempPath;
            s_Values = new Dictionary<string, object>();
        }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!s_Hooked)
            {
                s_Hooked = true;
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
            }
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "int":
                        s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                        s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    default:
                        s_Values[key] = value;
                        break;
                }
            }
        }

        public static void Save()
        {
            if (s_Values == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }
    }
}
