// Stand-in for the Vungle SDK: after init an ad is playable; playing it reports started and a completed view through Vungle's events.
using System;
using System.Collections.Generic;
using VendorStandIns;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<bool> adPlayableEvent;
    public static event Action<string> onLogEvent;


    static void Playable()
    {
        if (adPlayableEvent != null) adPlayableEvent(true);
    }

    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        SdkCallbacks.Later(Playable);
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (onAdStartedEvent != null) onAdStartedEvent();
        SdkCallbacks.Later(() =>
        {
            if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
            Playable();
        });
    }

    public static void onPause() { }
    public static void onResume() { }
}
