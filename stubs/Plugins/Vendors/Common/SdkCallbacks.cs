// Stand-in for the vendor SDKs' native side calling back into Unity: queued callbacks run on the next frame's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VendorStandIns
{
    internal static class SdkCallbacks
    {
        static readonly List<Action> s_Queue = new List<Action>();
        static SdkCallbackRunner s_Runner;

        // Runs the action during a later frame, as a native SDK's answer would arrive.
        public static void Later(Action action)
        {
            if (s_Runner == null)
            {
                s_Queue.Clear();
                var go = new GameObject("VendorSdkCallbacks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<SdkCallbackRunner>();
            }
            s_Queue.Add(action);
        }

        internal static void RunQueued()
        {
            if (s_Queue.Count == 0) return;
            var now = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var a in now) a();
        }
    }

    internal class SdkCallbackRunner : MonoBehaviour
    {
        void Update() { SdkCallbacks.RunQueued(); }
    }
}
