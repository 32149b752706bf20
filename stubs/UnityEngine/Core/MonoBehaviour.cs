// Stand-in for Unity's MonoBehaviour, ScriptableObject and the yield instructions: coroutines, Invoke, print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame, waitTick;
        internal float resumeAt;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = null;
            for (var t = GetType(); t != null && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == methodName && x.GetParameters().Length == (value == null ? 0 : 1)) { m = x; break; }
            if (m == null && value == null)
                for (var t = GetType(); t != null && m == null; t = t.BaseType)
                    foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (x.Name == methodName && x.GetParameters().Length == 1) { m = x; break; }
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e;
            try { e = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator; }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
            return e == null ? null : Begin(e, methodName);
        }

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (go == null || !go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine, methodName = methodName };
            co.stack.Push(routine);
            PlayerLoop.coroutines.Add(co);
            PlayerLoop.Step(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (var c in PlayerLoop.coroutines.ToArray()) if (c.owner == (object)this && c.root == routine) PlayerLoop.Stop(c); }
        public void StopCoroutine(string methodName) { foreach (var c in PlayerLoop.coroutines.ToArray()) if (c.owner == (object)this && c.methodName == methodName) PlayerLoop.Stop(c); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == (object)this) PlayerLoop.Stop(routine); }
        public void StopAllCoroutines() { foreach (var c in PlayerLoop.coroutines.ToArray()) if (c.owner == (object)this) PlayerLoop.Stop(c); }

        // ---- invoke ----
        internal sealed class Pending { internal MonoBehaviour owner; internal string method; internal float due, repeat; }
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add(new Pending { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            PlayerLoop.invokes.Add(new Pending { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => PlayerLoop.invokes.RemoveAll(p => p.owner == (object)this);
        public void CancelInvoke(string methodName) => PlayerLoop.invokes.RemoveAll(p => p.owner == (object)this && p.method == methodName);

        internal void Forget()
        {
            StopAllCoroutines();
            CancelInvoke();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
