// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and ScriptableObject: the null rule, hierarchy, components, cloning, destroying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        DontSaveInBuild = 16,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int nextId;
        internal string m_Name;
        internal bool m_Destroyed;
        internal int m_Id;

        public Object()
        {
            m_Id = ++nextId;
            m_Name = "";
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null))
                {
                    return c.m_GameObject.m_Name;
                }
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null))
                {
                    c.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_Id;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x);
            bool yn = IsNull(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null)
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp == null)
            {
                // Any other Object, a ScriptableObject for example, is copied member by member, so
                // its reference fields such as lists and arrays stay shared with the original.
                // Unity builds such a copy from the object's serialized data instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++nextId;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            if (srcGo == null)
            {
                srcGo = srcComp.gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Cloner.CloneTree(srcGo, map);
            root.m_Name = srcGo.m_Name + "(Clone)";
            Cloner.CopyFields(map);
            Transform t = root.transform;
            if (parent != null)
            {
                Vector3 wp = position ?? srcGo.transform.position;
                Quaternion wr = rotation ?? srcGo.transform.rotation;
                t.SetParent(parent, false);
                if (worldStays)
                {
                    t.position = wp;
                    t.rotation = wr;
                }
            }
            else
            {
                if (position.HasValue)
                {
                    t.localPosition = position.Value;
                }
                if (rotation.HasValue)
                {
                    t.localRotation = rotation.Value;
                }
            }
            root.EnterScene();
            return srcComp != null ? (Object)map[srcComp] : root;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                c.DestroyComponent();
                if (!ReferenceEquals(c.m_GameObject, null))
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                return;
            }
            // Any other Object is only marked destroyed, and no OnDisable or OnDestroy runs on it.
            // Unity calls both when a ScriptableObject is destroyed.
            obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // The topmost ancestor is marked, so a child passed in keeps its whole hierarchy
                // alive. Unity only warns for an object that is not a root and does not apply it.
                go.transform.root.gameObject.m_DontDestroy = true;
            }
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, true))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), false))
            {
                list.Add((T)o);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true, components)
        {
        }

        internal GameObject(string name, bool inScene, Type[] components)
        {
            m_Name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_InScene = inScene;
            Engine.Register(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here, and null becomes "Untagged". Unity throws when the tag
            // is not defined in the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool parentActive = m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            if (!value)
            {
                if (parentActive && m_InScene)
                {
                    Deactivate(this);
                }
                m_ActiveSelf = false;
            }
            else
            {
                m_ActiveSelf = true;
                if (parentActive && m_InScene)
                {
                    Activate(this);
                }
            }
        }

        // Awake/OnEnable down a subtree that has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            if (!go.m_ActiveSelf || go.m_Destroyed)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && go.m_ActiveSelf)
                {
                    mb.Wake();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (go.m_ActiveSelf)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.m_ActiveSelf)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    Engine.StopCoroutines(mb, null);
                    if (mb.m_Enabled && mb.m_EnabledCalled)
                    {
                        mb.m_EnabledCalled = false;
                        mb.Call("OnDisable");
                    }
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                Deactivate(child.m_GameObject);
            }
        }

        // Moves a tree built outside the scene (a clone) into it and wakes it.
        internal void EnterScene()
        {
            SetInScene(this, true);
            if (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy)
            {
                Activate(this);
            }
        }

        internal static void SetInScene(GameObject go, bool inScene)
        {
            go.m_InScene = inScene;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                SetInScene(child.m_GameObject, inScene);
            }
        }

        internal void DestroyTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_InScene && activeInHierarchy)
            {
                Deactivate(this);
            }
            DestroyAll(this);
            if (m_Transform.m_Parent != null)
            {
                m_Transform.m_Parent.m_Children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
        }

        static void DestroyAll(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyAll(child.m_GameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                c.DestroyComponent();
            }
            go.m_Destroyed = true;
            Engine.Unregister(go);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.CopyFrom(m_Transform);
                    rt.m_GameObject = this;
                    m_Components[m_Components.IndexOf(m_Transform)] = rt;
                    m_Transform = rt;
                    return rt;
                }
                return m_Transform;
            }
            // Only RequireComponent is honoured. DisallowMultipleComponent is not checked, so a
            // second copy of such a script is added where Unity would refuse it.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            Component c = Engine.Create(componentType);
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Engine.Register(mb);
                if (m_InScene && activeInHierarchy)
                {
                    mb.Wake();
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), false, true, false, list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), true, includeInactive, true, list);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), true, includeInactive, false, list);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject go, Type type, bool deep, bool includeInactive, bool firstOnly, List<T> list)
        {
            if (deep && !includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    list.Add((T)(object)c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            if (deep)
            {
                foreach (Transform child in go.m_Transform.m_Children)
                {
                    if (Collect(child.m_GameObject, type, true, includeInactive, firstOnly, list))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.m_Name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.m_Name == parts[i];
                }
                if (ok && (!rooted || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal virtual void DestroyComponent()
        {
            m_Destroyed = true;
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && !m_Destroyed)
                {
                    mb.EnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && !ReferenceEquals(m_GameObject, null) && m_GameObject.activeInHierarchy; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only a parameterless Awake is called. Unity's CreateInstance also calls OnEnable on
            // the new object, which is not called here.
            MethodInfo awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (awake != null)
            {
                Engine.Invoke(awake, so, null);
            }
            return so;
        }
    }

    // Copies a GameObject tree for Instantiate: new objects, component fields copied, references into the tree remapped.
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly StubAssembly = typeof(Object).Assembly;

        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.m_Name, false, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Transform.CopyFrom(src.m_Transform);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = Engine.Create(c.GetType());
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                if (copy is MonoBehaviour)
                {
                    Engine.Register((MonoBehaviour)copy);
                }
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed)
                {
                    continue;
                }
                GameObject cc = CloneTree(child.m_GameObject, map);
                cc.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cc.m_Transform);
            }
            return go;
        }

        internal static void CopyFields(Dictionary<object, object> map)
        {
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyObjectFields(pair.Key, pair.Value, typeof(Behaviour), map, 0);
                }
            }
        }

        // Game scripts: the fields Unity serializes; stand-in types (this assembly): all their state.
        static void CopyObjectFields(object src, object dst, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != stop && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool all = t.Assembly == StubAssembly;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsInitOnly && !all || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!all && !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.GetValue(dst), map, all, depth));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly)
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            // Any struct counts as serializable here, but Unity serializes a custom struct only
            // when it carries [Serializable]. A struct is copied by value, so the difference shows
            // only where Unity would have left the field at its default.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            return t.IsClass && t.IsSerializable && !t.IsAbstract && !typeof(IDictionary).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, object current, Dictionary<object, object> map, bool all, int depth)
        {
            // A null field stays null in the copy. Unity's serializer fills a null field of a
            // serializable class type with a new instance.
            if (v == null)
            {
                return null;
            }
            Object o = v as Object;
            if (o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            // The runtime type is what gets copied, so a derived instance held in a base-typed
            // field keeps its type. Unity's field serialization, without SerializeReference,
            // rebuilds it as the declared field type.
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8)
            {
                return v;
            }
            if (v is Array)
            {
                Array a = (Array)v;
                if (a.Rank != 1)
                {
                    // A multidimensional array is cloned shallowly here. Unity does not serialize
                    // such arrays, so its copy would leave the field at its default.
                    return a.Clone();
                }
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), null, map, all, depth + 1), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(t);
                if (!typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]))
                {
                    foreach (object e in (IList)v)
                    {
                        nl.Add(CopyValue(e, null, map, all, depth + 1));
                    }
                }
                return nl;
            }
            if (v is IDictionary)
            {
                if (!all)
                {
                    return current;
                }
                IDictionary nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    nd[CopyValue(e.Key, null, map, all, depth + 1)] = CopyValue(e.Value, null, map, all, depth + 1);
                }
                return nd;
            }
            if (!all && !IsSerializableType(t))
            {
                return current;
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return current;
            }
            object copy;
            try
            {
                copy = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return v;
            }
            CopyObjectFields(v, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
