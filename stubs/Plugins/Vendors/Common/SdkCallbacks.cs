// Stand-in for the vendor SDKs' native side calling back into Unity: queued callbacks run on the next frame's Update;
// Reset is the host's part: the SDKs as at a fresh start of the app.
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

        internal static void Reset() { s_Queue.Clear(); }

        internal static void RunQueued()
        {
            if (s_Queue.Count == 0) return;
            var now = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var a in now) a();
        }
    }

    public static class Sdks
    {
        // Host API: no answer queued, no ad showing, no purchase marked paid.
        public static void Reset()
        {
            SdkCallbacks.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
            Prime31.GoogleIAB.Reset();
        }
    }

    internal class SdkCallbackRunner : MonoBehaviour
    {
        void Update() { SdkCallbacks.RunQueued(); }
    }
}
