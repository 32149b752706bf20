// Stand-in for Unity's Object: names, instance ids, null-once-destroyed, Destroy at end of frame, Instantiate cloning, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1, HideInInspector = 2, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = --nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // ---- destruction ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            PlayerLoop.pendingDestroy.Add((obj, Time.time + t));
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub; Unity destroys an asset through
        /// DestroyImmediate only when it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyHierarchy();
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) c.DestroyComponent();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go) go.transform.root.gameObject.dontDestroy = true;
            else if (target is Component c && c.gameObject != null) c.transform.root.gameObject.dontDestroy = true;
        }

        // ---- finding ----
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            // Only objects in the scene list and their components are searched, so a
            // ScriptableObject or any other Object not on a GameObject is never found here,
            // whereas Unity's search covers all loaded objects of the type.
            foreach (var go in GameObject.scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            // Typed as the asked type, as Unity's is, so `FindObjectsOfType(typeof(X)) as X[]` works.
            var typed = (Object[])Array.CreateInstance(type, list.Count);
            list.CopyTo(typed);
            return typed;
        }

        // ---- instantiate ----
        public static Object Instantiate(Object original) => Clone(original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        static Object Clone(Object original, (Vector3 pos, Quaternion rot)? place)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // This is a shallow copy, so the clone's list, array and class fields share their
                // values with the original, whereas Unity copies the object's serialized data.
                var copy = (Object)MemberwiseCloneOf(original);
                typeof(Object).GetField("instanceId", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(copy, --nextId);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var rootClone = CloneTree(srcGo, null, map);
            rootClone.name = srcGo.name + "(Clone)";
            var t = rootClone.transform;
            if (place.HasValue) { t.localPosition = place.Value.pos; t.localRotation = place.Value.rot; }
            else { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
            foreach (var go in rootClone.transform.Walk().Select(x => x.gameObject)) GameObject.scene.Add(go);
            rootClone.RefreshHierarchy();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) t.SetParentRaw(parent);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = go; go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
            return go;
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                if (type == typeof(Component) || type == typeof(MonoBehaviour)) continue;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    if (type == typeof(Behaviour) && f.Name != "isEnabled") continue;
                    var v = CopyValue(f.GetValue(src), map, engine, 0);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        // As Unity's serializer does for a script: serialized strings, arrays, lists and [Serializable] classes are never null.
        internal static void FillSerialized(object obj, int depth)
        {
            for (var type = obj.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(obj) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var v = Activator.CreateInstance(ft);
                        f.SetValue(obj, v);
                        FillSerialized(v, depth + 1);
                    }
                }
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static object CopyValue(object v, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 8) return Skip;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, engine, depth + 1); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var ne = CopyValue(e, map, engine, depth + 1); nl.Add(ne == Skip ? null : ne); }
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(v is IDictionary))
            {
                var n = MemberwiseCloneOf(v);
                CopyFields2(v, n, map, depth + 1);
                return n;
            }
            return engine ? v : Skip;
        }

        static void CopyFields2(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in src.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!Serialized(f)) continue;
                var v = CopyValue(f.GetValue(src), map, false, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) => memberwise.Invoke(o, null);
    }
}
