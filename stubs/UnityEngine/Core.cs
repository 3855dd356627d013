// Stand-in for the Unity engine (objects, components, the lifecycle and the player loop). It renders
// nothing; the host program (player/) drives frames and input through PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return this == (o as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once here and no OnDestroy is sent, unlike Unity, which sends
            // OnDestroy and removes the object only after the current Update loop.
            if (!IsNull(obj)) obj.DoDestroy();
        }

        internal virtual void DoDestroy() { m_destroyed = true; }

        public static void DontDestroyOnLoad(Object obj)
        {
            Component c = obj as Component;
            GameObject go = c != null ? c.gameObject : obj as GameObject;
            go.m_keepOnLoad = true;
        }

        /// <summary>Copies an object with its components and children, as Unity's Instantiate does.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            Component c = original as Component;
            GameObject go = c != null ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(go, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = go.name + "(Clone)";
            // The copy is put under the original's parent here, unlike Unity, whose Instantiate
            // without a parent argument leaves the copy at the scene root.
            copy.transform.parent = go.transform.parent;
            copy.transform.localPosition = go.transform.localPosition;
            if (go.m_active) copy.SetActive(true);
            return map[original];
        }

        static GameObject CloneTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(go.name);
            copy.m_active = false;
            copy.layer = go.layer;
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.transform.m_parent = parent;
            if (parent != null) parent.m_children.Add(copy.transform);
            foreach (Component c in go.m_components)
            {
                if (!(c is Transform)) map[c] = copy.AttachComponent(c.GetType(), false);
            }
            foreach (Transform child in go.transform.m_children)
            {
                GameObject childCopy = CloneTree(child.gameObject, copy.transform, map);
                childCopy.m_active = child.gameObject.m_active;
            }
            return copy;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
            IList list = value as IList;
            if (list == null || value is Array) return value;
            IList copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (object item in list) copy.Add(Remap(item, map));
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> s_all = new List<GameObject>();
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_keepOnLoad;
        Transform m_transform;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            m_transform = (Transform)AttachComponent(typeof(Transform), false);
            s_all.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            List<Behaviour> before = ActiveBehaviours();
            m_active = value;
            List<Behaviour> after = ActiveBehaviours();
            foreach (Behaviour b in before)
                if (!after.Contains(b)) PlayerLoop.Send(b, "OnDisable");
            // Activation sends only Awake, and only once per behaviour, here; Unity also sends
            // OnEnable each time a behaviour becomes enabled and active.
            foreach (Behaviour b in after) b.Awaken();
        }

        /// <summary>The awake-able behaviours of this object and its children that are active now.</summary>
        internal List<Behaviour> ActiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            if (!activeInHierarchy) return list;
            foreach (Component c in m_components.ToArray())
                if (c is Behaviour) list.Add((Behaviour)c);
            foreach (Transform child in m_transform.m_children.ToArray())
                list.AddRange(child.gameObject.ActiveBehaviours());
            return list;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return AttachComponent(type, true);
        }

        internal Component AttachComponent(Type type, bool awake)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is TextMesh && GetComponent<MeshRenderer>() == null) AttachComponent(typeof(MeshRenderer), awake);
            if (awake && c is Behaviour && activeInHierarchy) ((Behaviour)c).Awaken();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.FindAll(type.IsInstanceOfType).ToArray();
        }

        /// <summary>The active object of that name made last.</summary>
        public static GameObject Find(string name)
        {
            for (int i = s_all.Count - 1; i >= 0; i--)
                if (s_all[i].name == name && s_all[i].activeInHierarchy) return s_all[i];
            return null;
        }

        internal override void DoDestroy()
        {
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.DoDestroy();
            foreach (Behaviour b in ActiveBehaviours())
                if (b.gameObject == this) PlayerLoop.Send(b, "OnDisable");
            foreach (Component c in m_components) c.m_destroyed = true;
            if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
            s_all.Remove(this);
            base.DoDestroy();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }

        internal override void DoDestroy()
        {
            if (this is Behaviour && m_gameObject.activeInHierarchy && ((Behaviour)this).m_awoken) PlayerLoop.Send((Behaviour)this, "OnDisable");
            m_gameObject.m_components.Remove(this);
            base.DoDestroy();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        /// <summary>
        /// This is a plain field here, so changing it sends neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;

        internal void Awaken()
        {
            if (m_awoken) return;
            m_awoken = true;
            PlayerLoop.Send(this, "Awake");
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        Vector3 ParentPosition { get { return m_parent == null ? Vector3.zero : m_parent.position; } }

        /// <summary>World position: the parent's world position plus the local one (no rotation or scale).</summary>
        public Vector3 position
        {
            get { return ParentPosition + localPosition; }
            set { localPosition = value - ParentPosition; }
        }

        public Vector3 eulerAngles
        {
            // Angles add axis by axis here, unlike Unity, which composes the parent and local
            // rotations; the two agree when all turns are about z.
            get { return m_parent == null ? localEulerAngles : m_parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        /// <summary>Changing the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public Transform Find(string name)
        {
            // Only direct children with that exact name are searched here, unlike Unity, which
            // also takes a path such as a/b.
            return m_children.Find(t => t.name == name);
        }
    }

    /// <summary>
    /// The host's side of the engine: the host program runs frames and feeds input and window focus
    /// through these calls, as the Unity player does.
    /// </summary>
    public static class PlayerLoop
    {
        static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static GameObject s_pressed;

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) m = candidate;
            }
            s_methods[key] = m;
            return m;
        }

        /// <summary>Calls a magic method (Awake, Start, Update, OnMouseDown...) if the behaviour has one.</summary>
        internal static void Send(Behaviour b, string method, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), method);
            if (m == null) return;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.ToString());
            }
        }

        static List<Behaviour> Live()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject root in Roots())
                list.AddRange(root.ActiveBehaviours());
            return list;
        }

        static bool Runs(Behaviour b) { return !b.m_destroyed && b.enabled && b.m_awoken && b.gameObject.activeInHierarchy; }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<Behaviour> live = Live();
            foreach (Behaviour b in live)
            {
                if (Runs(b) && !b.m_started)
                {
                    b.m_started = true;
                    Send(b, "Start");
                }
            }
            // Each frame runs only Start and Update here, while Unity also calls FixedUpdate and
            // LateUpdate.
            foreach (Behaviour b in live)
                if (Runs(b) && b.m_started) Send(b, "Update");
            Input.s_keysUp.Clear();
            Input.s_buttonDown = false;
            Input.s_buttonUp = false;
        }

        static void SendTo(GameObject target, string method)
        {
            if (target == null || !target.activeInHierarchy || target.GetComponent<Collider>() == null) return;
            foreach (Component c in target.m_components.ToArray())
                if (c is Behaviour && Runs((Behaviour)c)) Send((Behaviour)c, method);
        }

        public static void KeyUp(KeyCode key) { Input.s_keysUp.Add(key); }

        public static void MouseMove(Vector3 position) { Input.mousePosition = position; }

        public static void MouseDown(Vector3 position, GameObject target)
        {
            Input.mousePosition = position;
            Input.s_button = true;
            Input.s_buttonDown = true;
            s_pressed = target;
            SendTo(target, "OnMouseDown");
        }

        /// <summary>Releases the button over target: OnMouseUpAsButton goes only to the object pressed.</summary>
        public static void MouseUp(GameObject target)
        {
            Input.s_button = false;
            Input.s_buttonUp = true;
            SendTo(s_pressed, "OnMouseUp");
            if (target != null && target == s_pressed) SendTo(target, "OnMouseUpAsButton");
            s_pressed = null;
        }

        public static void Focus(bool focused)
        {
            foreach (Behaviour b in Live())
                if (Runs(b)) Send(b, "OnApplicationFocus", focused);
        }

        /// <summary>The roots of the scene, in the order they were made.</summary>
        public static List<GameObject> Roots()
        {
            return GameObject.s_all.FindAll(go => go.transform.parent == null);
        }
    }
}
