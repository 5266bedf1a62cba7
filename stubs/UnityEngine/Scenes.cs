// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Application: scene loads at the next frame (unloading all but DontDestroyOnLoad), built by Engine.SceneBuilder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Single is the only mode here; Unity also defines Additive.
        /// </summary>
        Single
    }

    public struct Scene
    {
        internal string m_Name;
        internal bool m_Valid;

        public string name
        {
            get { return m_Name; }
        }

        public bool isLoaded
        {
            get { return m_Valid && SceneManager.IsLoaded(m_Name); }
        }

        public int handle
        {
            get { return m_Valid ? (m_Name ?? "").GetHashCode() : 0; }
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Valid == b.m_Valid && (!a.m_Valid || a.m_Name == b.m_Name);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Scene && this == (Scene)other;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        static readonly List<string> s_Loaded = new List<string>();
        static string s_Pending;
        static LoadSceneMode s_PendingMode;
        static AsyncOperation s_PendingOp;
        internal static double s_LoadTime;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static Scene Make(string name)
        {
            return new Scene { m_Name = name, m_Valid = name != null };
        }

        internal static bool IsLoaded(string name)
        {
            return s_Loaded.Count == 0 ? name == FirstScene() : s_Loaded.Contains(name);
        }

        static string FirstScene()
        {
            return Engine.SceneNames.Count > 0 ? Engine.SceneNames[0] : "";
        }

        public static Scene GetActiveScene()
        {
            return Make(s_Loaded.Count > 0 ? s_Loaded[0] : FirstScene());
        }

        public static Scene GetSceneAt(int index)
        {
            if (s_Loaded.Count == 0 && index == 0)
            {
                return GetActiveScene();
            }
            if (index < 0 || index >= s_Loaded.Count)
            {
                throw new ArgumentException("Invalid scene index");
            }
            return Make(s_Loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            return IsLoaded(name) ? Make(name) : new Scene();
        }

        static string NameOf(int index)
        {
            return index >= 0 && index < Engine.SceneNames.Count ? Engine.SceneNames[index] : null;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = NameOf(sceneBuildIndex);
            if (name == null)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
                return;
            }
            LoadScene(name, mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending = sceneName;
            s_PendingMode = mode;
            s_PendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            string name = NameOf(sceneBuildIndex);
            if (name == null)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it is not in the build settings.");
                return null;
            }
            return LoadSceneAsync(name, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Progress starts at 0.9 and stays there until DoPendingLoad builds the scene; in
            // Unity it rises from 0 while the scene loads.
            op.m_Progress = 0.9f;
            s_Pending = sceneName;
            s_PendingMode = mode;
            s_PendingOp = op;
            return op;
        }

        // At the start of a frame: unload the scene (all but DontDestroyOnLoad) and have the host build the new one.
        internal static void DoPendingLoad()
        {
            if (s_Pending == null || (s_PendingOp != null && !s_PendingOp.allowSceneActivation))
            {
                return;
            }
            string name = s_Pending;
            LoadSceneMode mode = s_PendingMode;
            AsyncOperation op = s_PendingOp;
            s_Pending = null;
            s_PendingOp = null;
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in new List<GameObject>(Engine.SceneObjects()))
                {
                    if (go.m_Transform.m_Parent == null && !go.m_DontDestroy && (go.hideFlags & HideFlags.DontSaveInBuild) == 0 && !go.m_Destroyed)
                    {
                        go.DestroyTree();
                    }
                }
                foreach (string s in s_Loaded)
                {
                    sceneUnloaded?.Invoke(Make(s));
                }
                s_Loaded.Clear();
            }
            s_Loaded.Add(name);
            s_LoadTime = Time.s_Time;
            if (Engine.SceneBuilder != null)
            {
                try
                {
                    Engine.SceneBuilder(name);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            if (op != null)
            {
                op.Complete();
            }
            try
            {
                sceneLoaded?.Invoke(Make(name), mode);
                if (mode == LoadSceneMode.Single)
                {
                    activeSceneChanged?.Invoke(old, Make(name));
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ResetState()
        {
            s_Loaded.Clear();
            s_Pending = null;
            s_PendingOp = null;
            s_LoadTime = Time.s_Time;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        internal static bool s_Quit;
        internal static string s_OpenedURL;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback h = logMessageReceived;
            if (h != null)
            {
                h(condition, stackTrace, type);
            }
        }

        public static RuntimePlatform platform
        {
            // Always reports LinuxPlayer, whatever the host is; Unity reports the platform that is
            // actually running.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static NetworkReachability internetReachability
        {
            // Always reports a local network connection; Unity reports the device's real
            // connectivity.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            // Only records the URL for later inspection; Unity opens it in the system browser.
            s_OpenedURL = url;
        }

        public static void Quit()
        {
            if (s_Quit)
            {
                return;
            }
            // Broadcasts OnApplicationQuit, saves PlayerPrefs and sets a flag, but the process
            // keeps running; a Unity player shuts down. Calls after the first do nothing.
            s_Quit = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static string loadedLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManager.LoadSceneAsync(name);
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return SceneManager.LoadSceneAsync(index);
        }
    }
}
