// Stand-in for Unity Ads (UnityEngine.Advertisements): initialises, is ready, shows a video and reports it Finished through ShowOptions.resultCallback.
using System;
using System.Collections.Generic;
using VendorStandIns;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public string gamerSid { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Zone ids of the videos shown, in order.
        public static readonly List<string> Shown = new List<string>();
        public static string gameId;

        public static bool isSupported => true;
        public static bool isInitialized => gameId != null;
        public static bool isShowing { get; private set; }

        public static void Initialize(string appId) { gameId = appId; }

        internal static void Reset() { isShowing = false; }

        public static bool IsReady(string zoneId) => isInitialized && !isShowing;

        /// <summary>
        /// No video plays; the result is always Finished, never Skipped or Failed, for any zone id.
        /// </summary>
        public static void Show(string zoneId, ShowOptions options)
        {
            Shown.Add(zoneId);
            isShowing = true;
            SdkCallbacks.Later(() =>
            {
                isShowing = false;
                if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
            });
        }
    }
}
