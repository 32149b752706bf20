// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and the Animator: plain state (which clip plays, speeds, times; the Animator keeps nothing); nothing is sampled.
// Playing states advance each frame after Update by deltaTime * speed (Loop wraps, ClampForever holds the end, Default/Once stops at the end);
// only what the game plays plays: the default clip starts on the first frame the component is live only where its view sets
// playAutomatically (false here, so a component a test adds plays nothing on its own).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0 }
    public enum AnimationPlayMode { Queue = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    // A TrackedReference in Unity: tested as bool, so it converts to false when missing.
    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        public static implicit operator bool(AnimationState state) => state != null;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool playAutomatically { get; set; }
        bool autoPlayed;

        // Called by PlayerLoop after Update for every live, enabled Animation.
        internal static void TickAll(float dt)
        {
            foreach (var go in GameObject.scene.ToArray())
            {
                if (!go.Live) continue;
                foreach (var c in go.components.ToArray())
                    if (c is Animation a && a.isEnabled) a.Tick(dt);
            }
        }

        void Tick(float dt)
        {
            if (!autoPlayed) { autoPlayed = true; if (playAutomatically && clip != null && !isPlaying) Play(); }
            foreach (var s in m_States.ToArray())
            {
                if (!s.enabled || s.length <= 0f) continue;
                s.time += dt * s.speed;
                var mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (mode == WrapMode.Loop) { s.time %= s.length; if (s.time < 0f) s.time += s.length; }
                else if (s.time > s.length || s.time < 0f)
                {
                    s.time = Mathf.Clamp(s.time, 0f, s.length);
                    if (mode != WrapMode.ClampForever) { s.enabled = false; s.time = 0f; }
                }
            }
        }

        // States are created on first use (an unknown name gets a one-second placeholder clip).
        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in m_States) if (s.name == name) return s;
                var c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                var state = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
                m_States.Add(state);
                return state;
            }
        }

        public bool isPlaying
        {
            get { foreach (var s in m_States) if (s.enabled) return true; return false; }
        }

        public bool IsPlaying(string name)
        {
            foreach (var s in m_States) if (s.name == name) return s.enabled;
            return false;
        }

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(AnimationPlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            foreach (var s in m_States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.time = 0f; }
            state.enabled = true; state.weight = 1f; state.time = 0f;
            return true;
        }

        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
        {
            Play(animation);
            return this[animation];
        }

        public void Blend(string animation)
        {
            var state = this[animation];
            state.enabled = true; state.weight = 1f;
        }

        public void Stop()
        {
            foreach (var s in m_States) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            var state = this[name];
            state.enabled = false; state.time = 0f;
        }

        public void SyncLayer(int layer) { }
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
    }
}
