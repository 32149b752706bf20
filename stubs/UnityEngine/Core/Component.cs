// Stand-in for Unity's Component and Behaviour: owner GameObject, GetComponent forms, messages, Unity 4 shortcuts, enabled with OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, startQueued, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);

        // Unity 4 shortcuts
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        internal virtual bool IsEnabled => true;

        // Delivers Awake/OnEnable/OnDisable as the owner's activity and enabled state require.
        internal void Refresh()
        {
            if (destroyed || go == null) return;
            bool active = go.Live;
            var mb = this as MonoBehaviour;
            if (!active) mb?.StopAllCoroutines();
            if (active && !awoken)
            {
                awoken = true;
                Msg("Awake");
                if (destroyed || !go.Live) return;
            }
            bool want = active && IsEnabled;
            if (want == live) return;
            live = want;
            Msg(want ? "OnEnable" : "OnDisable");
            if (want && mb != null && !startQueued) { startQueued = true; PlayerLoop.startQueue.Add(mb); }
        }

        void Msg(string n) { if (this is MonoBehaviour) Messages.Call(this, n); }

        internal void DestroyComponent()
        {
            if (destroyed) return;
            if (live) { live = false; Msg("OnDisable"); }
            if (awoken) Msg("OnDestroy");
            (this as MonoBehaviour)?.Forget();
            destroyed = true;
            go?.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; Refresh(); }
        }
        internal override bool IsEnabled => isEnabled;
    }

    // Finds and calls script methods by name (private ones included), as Unity's messages do.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var ms)) return ms;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                            list.Add(m);
                return cache[(type, name)] = list.ToArray();
            }
        }

        // Returns true when the target has a method of that name that could take the call.
        internal static bool Call(object target, string name, object arg = null, bool hasArg = false)
        {
            var ms = Find(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo pick = null; object[] args = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; args = new[] { arg }; break; }
                if (!hasArg && ps.Length == 1 && ps[0].IsOptional) { pick = m; args = new[] { ps[0].DefaultValue }; }
                if (ps.Length == 0 && pick == null) { pick = m; args = null; }
            }
            if (pick == null) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name); return true; }
            Invoke(target, pick, args);
            return true;
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(target, args);
                if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
    }
}
