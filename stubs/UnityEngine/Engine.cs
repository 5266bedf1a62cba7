// Stand-in for Unity's player loop: the engine that the host program and the tests drive frame by frame, and UnityEngine.Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static event Action Resetting;
        public static event Action<float, float> Ticking;
        public static Action<string> SceneBuilder;
        public static List<string> SceneNames = new List<string>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static bool s_InEndOfFrame;

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate;
        }

        // ---- the contract ----

        public static void Frame()
        {
            // Each frame is one step of FrameTime, with no maximum delta time to cap it, and no
            // FixedUpdate or physics pass runs, unlike Unity's player loop.
            Time.BeginFrame(FrameTime);
            SceneManager.DoPendingLoad();
            RunStarts();
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Started && Runs(mb))
                {
                    mb.Call("Update");
                }
            }
            StepCoroutines(false);
            RunInvokes();
            if (Ticking != null)
            {
                foreach (Action<float, float> h in Ticking.GetInvocationList())
                {
                    try
                    {
                        h(Time.deltaTime, Time.unscaledDeltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (mb.m_Started && Runs(mb))
                {
                    mb.Call("LateUpdate");
                }
            }
            s_InEndOfFrame = true;
            StepCoroutines(true);
            s_InEndOfFrame = false;
            RunDestroys();
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Scripts.RemoveAll(m => m.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-6;
            do
            {
                Frame();
            }
            while (Time.s_UnscaledTime < end && !Application.s_Quit);
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    go.DestroyTree();
                }
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    go.DestroyTree();
                }
            }
            s_Objects.Clear();
            s_Scripts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            FrameTime = 1f / 60f;
            Time.ResetClock();
            PlayerPrefs.UseFreshTempFile();
            Resources.ClearRegistered();
            SceneManager.ResetState();
            Application.s_Quit = false;
            Application.s_OpenedURL = null;
            Debug.unityLogger.logEnabled = true;
            Resetting?.Invoke();
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.Register(path, asset);
            GameObject go = asset as GameObject;
            if (go == null && asset is Component)
            {
                go = ((Component)asset).gameObject;
            }
            if (go != null)
            {
                GameObject.SetInScene(go.transform.root.gameObject, false);
            }
        }

        public static string ResourcesRoot
        {
            get { return Resources.Root; }
            set { Resources.Root = value; }
        }

        // True once Application.Quit was called (the host stops its loop).
        public static bool HasQuit
        {
            get { return Application.s_Quit; }
        }

        // The last page the game opened with Application.OpenURL (a store page...), null if none.
        public static string OpenedURL
        {
            get { return Application.s_OpenedURL; }
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
        }

        internal static void Register(MonoBehaviour mb)
        {
            s_Scripts.Add(mb);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_InScene && !go.m_Destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool first)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Component Create(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.m_InScene && mb.m_GameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            for (int round = 0; round < 16; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Scripts.ToArray())
                {
                    if (mb.m_Awoken && !mb.m_Started && Runs(mb))
                    {
                        any = true;
                        mb.m_Started = true;
                        IEnumerator routine = mb.Call("Start") as IEnumerator;
                        if (routine != null && Runs(mb))
                        {
                            StartCoroutine(mb, routine, "Start");
                        }
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        // ---- callbacks by reflection ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> cache;
            if (!s_Methods.TryGetValue(type, out cache))
            {
                cache = new Dictionary<string, MethodInfo>();
                s_Methods[type] = cache;
            }
            MethodInfo m;
            if (cache.TryGetValue(name, out m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length < m.GetParameters().Length))
                    {
                        m = mi;
                    }
                }
                if (m != null)
                {
                    break;
                }
            }
            cache[name] = m;
            return m;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Sends a message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit...) to every live script.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.m_InScene && mb.m_GameObject.activeInHierarchy)
                {
                    mb.Call(message, args);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.m_InScene || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Root = routine;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.m_ResumeFrame = Time.frameCount + 1;
                co.m_Wait = Coroutine.Wait.Frame;
                if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                if (y is WaitForSeconds)
                {
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                    co.m_ResumeFrame = s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (y is Coroutine && !((Coroutine)y).m_Done)
                {
                    Coroutine child = (Coroutine)y;
                    co.m_Wait = Coroutine.Wait.Coroutine;
                    if (child.m_Waiters == null)
                    {
                        child.m_Waiters = new List<Coroutine>();
                    }
                    child.m_Waiters.Add(co);
                }
                else if (y is AsyncOperation && !((AsyncOperation)y).isDone)
                {
                    co.m_Wait = Coroutine.Wait.Async;
                    co.m_Async = (AsyncOperation)y;
                }
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            if (co.m_Waiters != null)
            {
                foreach (Coroutine w in co.m_Waiters.ToArray())
                {
                    if (!w.m_Done && w.m_Wait == Coroutine.Wait.Coroutine && Alive(w))
                    {
                        Step(w);
                    }
                }
                co.m_Waiters = null;
            }
        }

        static bool Alive(Coroutine co)
        {
            MonoBehaviour o = co.m_Owner;
            return !o.m_Destroyed && o.m_GameObject.m_InScene && o.m_GameObject.activeInHierarchy;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (!Alive(co))
                {
                    co.m_Done = true;
                    continue;
                }
                if (Time.frameCount < co.m_ResumeFrame)
                {
                    continue;
                }
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.EndOfFrame:
                        ready = endOfFrame;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = !endOfFrame && Time.s_Time + 1e-5 >= co.m_ResumeTime;
                        break;
                    case Coroutine.Wait.Coroutine:
                        ready = false;
                        break;
                    case Coroutine.Wait.Async:
                        ready = !endOfFrame && co.m_Async.isDone;
                        break;
                    default:
                        ready = !endOfFrame;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (match == null || match(co)))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.s_Time + 1e-5 < e.Due || !s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.Rate > 0f)
                {
                    e.Due += e.Rate;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Invoke(m, e.Owner, null);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 16 && s_Destroys.Count > 0; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_Destroys.Count - 1; i >= 0; i--)
                {
                    if (s_Destroys[i].Value <= Time.s_Time + 1e-5)
                    {
                        due.Add(s_Destroys[i].Key);
                        s_Destroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                due.Reverse();
                foreach (Object o in due)
                {
                    Object.DestroyNow(o);
                }
            }
        }
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Unsmoothed here and equal to deltaTime, where Unity returns a smoothed value over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return s_FrameCount; } }
        // Simulated: the unscaled game time, so timers on it advance with the frames the host runs.
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void BeginFrame(float frameTime)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = frameTime;
            s_DeltaTime = frameTime * s_TimeScale;
            s_UnscaledTime += frameTime;
            s_Time += s_DeltaTime;
        }

        // The clock never runs back within a process, as in Unity: the game's static timers outlive a reset.
        internal static void ResetClock()
        {
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
