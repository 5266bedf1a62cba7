// Stand-in for Unity's UnityEngine.Resources and TextAsset: registered assets first, TextAssets from the Resources folder, blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(string name, byte[] bytes)
        {
            m_Name = name;
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        static readonly string[] Extensions = { ".txt", ".xml", ".json", ".bytes", ".csv", "" };
        static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static string s_Root;

        internal static string Root
        {
            get
            {
                if (s_Root == null)
                {
                    s_Root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory);
                }
                return s_Root;
            }
            set { s_Root = value; }
        }

        static string FindRoot(string start)
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(p))
                {
                    return p;
                }
            }
            return null;
        }

        internal static void Register(string path, Object asset)
        {
            s_Registered[Normalize(path)] = asset;
        }

        internal static void ClearRegistered()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
        }

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Normalize(path);
            Object reg;
            if (s_Registered.TryGetValue(key, out reg) && reg)
            {
                if (systemTypeInstance.IsInstanceOfType(reg))
                {
                    return reg;
                }
                GameObject go = reg as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
                return null;
            }
            string cacheKey = key + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_Loaded.TryGetValue(cacheKey, out cached) && cached)
            {
                return cached;
            }
            Object result = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                result = ReadText(key);
            }
            else if (!typeof(GameObject).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance)
                && typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
                && systemTypeInstance.GetConstructor(Type.EmptyTypes) != null)
            {
                // Any other concrete Object type with a parameterless constructor comes back as a
                // new blank instance named after the last path segment, even when no file exists
                // at the path; Unity's Resources.Load returns null when nothing is there.
                result = (Object)Activator.CreateInstance(systemTypeInstance);
                result.name = key.Substring(key.LastIndexOf('/') + 1);
            }
            if (result != null)
            {
                s_Loaded[cacheKey] = result;
            }
            return result;
        }

        static TextAsset ReadText(string key)
        {
            string root = Root;
            if (root == null)
            {
                return null;
            }
            foreach (string ext in Extensions)
            {
                string file = Path.Combine(root, key + ext);
                if (File.Exists(file))
                {
                    return new TextAsset(key.Substring(key.LastIndexOf('/') + 1), File.ReadAllBytes(file));
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest req = new ResourceRequest();
            // The asset is loaded synchronously, and the request is complete before it is
            // returned; in Unity, a ResourceRequest finishes asynchronously, on a later frame.
            req.m_Asset = Load(path, type);
            req.Complete();
            return req;
        }
    }
}
