// Stand-in for the Vungle SDK: after init an ad is playable; playing it reports started and a completed view through Vungle's events.
using System;
using System.Collections.Generic;
using VendorStandIns;

public class AdFinishedEventArgs : EventArgs
{
    public bool WasCallToActionClicked { get; set; }
    public bool IsCompletedView { get; set; }
    public double TimeWatched { get; set; }
    public double TotalDuration { get; set; }
}

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<bool> adPlayableEvent;
    public static event Action<string> onLogEvent;

    // Options of each ad played, in order.
    public static readonly List<Dictionary<string, object>> Shown = new List<Dictionary<string, object>>();
    public static string androidAppId, iosAppId, winAppId;
    public static bool paused;

    static void Playable()
    {
        if (adPlayableEvent != null) adPlayableEvent(true);
    }

    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        Vungle.androidAppId = androidAppId;
        Vungle.iosAppId = iosAppId;
        Vungle.winAppId = winAppId;
        SdkCallbacks.Later(Playable);
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Shown.Add(options);
        if (onAdStartedEvent != null) onAdStartedEvent();
        SdkCallbacks.Later(() =>
        {
            if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = 30, TotalDuration = 30 });
            Playable();
        });
    }

    public static void onPause() { paused = true; }
    public static void onResume() { paused = false; }
}
