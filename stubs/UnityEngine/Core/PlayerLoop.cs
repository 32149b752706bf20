// The stand-in's own frame loop (the host's part of Unity) and Unity's Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixed;
        internal static float dt, udt;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time; Unity gives Time.fixedTime there.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub; in Unity it can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Advanced by each frame's step rather than read from the real clock as in Unity, so it
        /// does not move during RunUntil's sleeps.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // Host API: Frame() runs one frame, Run(seconds) runs frames of FrameStep, RunUntil waits (with real sleeps) for a condition, Reset() clears all engine state.
    public static class PlayerLoop
    {
        public static float FrameStep = 1f / 30f;

        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour.Pending> invokes = new List<MonoBehaviour.Pending>();
        internal static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        static float fixedAccum;
        static int tick, phaseTick;
        enum Phase { Fixed, Update, EndOfFrame }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static bool RunUntil(Func<bool> done, float maxRealSeconds)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                if (sw.Elapsed.TotalSeconds > maxRealSeconds) return false;
                Frame();
                Thread.Sleep(WWW.inFlight > 0 ? (int)(FrameStep * 1000) : 3);
            }
            return true;
        }

        public static void Frame() => Frame(FrameStep);
        public static void Frame(float step)
        {
            Time.frameCount++;
            Time.udt = step;
            Time.dt = step * Time.timeScale;
            Time.time += Time.dt;
            Time.unscaledTime += step;
            Time.realtimeSinceStartup += step;
            Time.timeSinceLevelLoad += Time.dt;

            RunStarts();
            fixedAccum += Time.dt;
            // There is no cap like Unity's Time.maximumDeltaTime, so a long step runs every fixed
            // update it covers: a 1 s step runs about 50.
            while (Time.fixedDeltaTime > 0f && fixedAccum >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Each("FixedUpdate"); Resume(Phase.Fixed); }
                finally { Time.inFixed = false; }
            }
            RunStarts();
            Each("Update");
            Animation.TickAll(Time.dt);
            RunInvokes();
            Resume(Phase.Update);
            Each("LateUpdate");
            Resume(Phase.EndOfFrame);
            foreach (var p in pendingDestroy.ToArray())
                if (p.due <= Time.time) { pendingDestroy.Remove(p); Object.DestroyNow(p.obj); }
            Application.DoPendingLoad();
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var mb = startQueue[0];
                startQueue.RemoveAt(0);
                StartOne(mb);
            }
        }
        static void StartOne(MonoBehaviour mb)
        {
            if (mb.started || mb.destroyed || !mb.live) { mb.startQueued = mb.started; return; }
            mb.started = true;
            Messages.Call(mb, "Start");
        }

        static void Each(string method)
        {
            foreach (var go in GameObject.scene.ToArray())
            {
                if (!go.Live) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.live || mb.destroyed) continue;
                    if (!mb.started) { StartOne(mb); if (!mb.live || mb.destroyed) continue; }
                    Messages.Call(mb, method);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var p in invokes.ToArray())
            {
                if (p.due > Time.time || !invokes.Contains(p)) continue;
                if (p.owner.destroyed || p.owner.go == null) { invokes.Remove(p); continue; }
                if (p.repeat > 0f) p.due += p.repeat; else invokes.Remove(p);
                Messages.Call(p.owner, p.method);
            }
        }

        static void Resume(Phase phase)
        {
            phaseTick = ++tick;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || co.owner.go == null || !co.owner.go.Live) { Stop(co); continue; }
                if (co.waitTick >= phaseTick || !Ready(co, phase)) continue;
                Step(co);
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update) return false;
            switch (co.wait)
            {
                case null: return co.waitFrame < Time.frameCount;
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                default: return co.waitFrame < Time.frameCount;
            }
        }

        // Runs a coroutine until its next yield (nested enumerators run inline).
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is System.Collections.IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.waitTick = tick;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        internal static void Stop(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Broadcast(string method, object arg, bool hasArg)
        {
            foreach (var go in GameObject.scene.ToArray())
                if (go.Live)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) Messages.Call(mb, method, arg, hasArg);
        }

        // Test API: destroys every object, clears prefs in memory and the Resources cache, time back to 0, no key held, no level loaded,
        // Application back to defaults (platform, language, reachability) with its SceneLoading and log handlers removed.
        public static void Reset()
        {
            foreach (var go in GameObject.scene.ToArray()) if (!go.destroyed && go.transform.parent == null) Object.DestroyNow(go);
            GameObject.scene.Clear();
            startQueue.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            fixedAccum = 0f; tick = phaseTick = 0;
            Time.time = Time.unscaledTime = Time.fixedTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
            Time.dt = Time.udt = 0f; Time.frameCount = 0; Time.timeScale = 1f;
            PlayerPrefs.ResetMemory();
            Resources.ResetCache();
            Input.Reset();
            Application.ResetState();
        }
    }
}
