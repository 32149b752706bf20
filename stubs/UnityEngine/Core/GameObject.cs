// Stand-in for Unity's GameObject: components, activity (Awake/OnEnable/OnDisable), tags, layers, Find, messages by reflection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy, isPrefab;
        bool selfActive = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            tr = new Transform { go = this };
            components.Add(tr);
            isPrefab = Resources.buildingPrefab;
            if (register && !isPrefab) scene.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, including a tag that is not defined; Unity throws a
        /// UnityException when an undefined tag is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// There is no range check here; Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        // ---- activity ----
        public bool activeSelf { get => selfActive; internal set => selfActive = value; }
        public bool activeInHierarchy => selfActive && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool Live => !isPrefab && activeInHierarchy;
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            RefreshHierarchy();
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (var t in tr.Walk()) t.gameObject.selfActive = state;
            RefreshHierarchy();
        }

        internal void RefreshHierarchy()
        {
            foreach (var t in tr.Walk())
                foreach (var c in t.gameObject.components.ToArray()) c.Refresh();
        }

        internal void DestroyHierarchy()
        {
            var all = tr.Walk().Select(t => t.gameObject).ToList();
            foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.live) { c.live = false; if (c is MonoBehaviour) Messages.Call(c, "OnDisable"); }
            foreach (var g in all) foreach (var c in g.components.ToArray()) if (!(c is Transform)) c.DestroyComponent();
            if (tr.parent != null) tr.SetParentRaw(null);
            foreach (var g in all) { g.destroyed = true; g.tr.destroyed = true; scene.Remove(g); }
        }

        // ---- components ----
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (componentType == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(componentType, true);
            if (c is MonoBehaviour) Object.FillSerialized(c, 0);
            c.go = this;
            components.Add(c);
            c.Refresh();
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className) => AddComponent(Resources.FindType(className));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type);
        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        IEnumerable<Component> InChildren(bool includeInactive) =>
            tr.Walk(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components);
        IEnumerable<Component> InParents() { for (var t = tr; t != null; t = t.parent) foreach (var c in t.gameObject.components) yield return c; }

        public Component GetComponentInChildren(Type type) => InChildren(false).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => InChildren(false).OfType<T>().FirstOrDefault();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(includeInactive).Where(type.IsInstanceOfType).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>() => InParents().OfType<T>().FirstOrDefault();

        // Unity 4 shortcuts
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();

        // ---- messages ----
        bool Deliver(string methodName, object value, bool hasArg)
        {
            if (!Live) return false;
            bool any = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Messages.Call(c, methodName, value, hasArg)) any = true;
            return any;
        }
        void Send(IEnumerable<GameObject> targets, string methodName, object value, bool hasArg, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in targets.ToArray()) any |= g.Deliver(methodName, value, hasArg);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        IEnumerable<GameObject> Self() { yield return this; }
        IEnumerable<GameObject> Up() { for (var t = tr; t != null; t = t.parent) yield return t.gameObject; }

        public void SendMessage(string methodName) => Send(Self(), methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Send(Self(), methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Send(Self(), methodName, null, false, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(Self(), methodName, value, true, options);
        public void SendMessageUpwards(string methodName) => Send(Up(), methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => Send(Up(), methodName, null, false, options);

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in scene.ToArray())
            {
                if (g.name != parts[0] || !g.activeInHierarchy || (rooted && g.tr.parent != null)) continue;
                if (parts.Length == 1) return g;
                var t = g.tr.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}
