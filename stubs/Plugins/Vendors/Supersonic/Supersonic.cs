// Stand-in for the Supersonic (ironSource) SDK: the rewarded video initialises, becomes available, and a shown video reports its reward through SupersonicEvents.
using System;
using VendorStandIns;

public class SupersonicError
{
    public int code;
    public string description;
    public override string ToString() => code + " : " + description;
}

public class SupersonicPlacement { }

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    internal static void InitSuccess()
    {
        if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent();
        if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(true);
    }

    internal static void Opened()
    {
        if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent();
        if (onVideoStartEvent != null) onVideoStartEvent();
    }

    internal static void Finished(SupersonicPlacement placement)
    {
        if (onVideoEndEvent != null) onVideoEndEvent();
        if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement);
        if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent();
    }
}

public class SupersonicAgent
{
    public void start() { }

    /// <summary>
    /// Always reports success later and ignores appKey and userId, whereas the real SDK can fail
    /// init.
    /// </summary>
    public void initRewardedVideo(string appKey, string userId)
    {
        SdkCallbacks.Later(SupersonicEvents.InitSuccess);
    }

    /// <summary>
    /// No video plays. It opens at once, then rewards and closes later, whether or not init ran.
    /// </summary>
    public void showRewardedVideo()
    {
        SupersonicEvents.Opened();
        SdkCallbacks.Later(() => SupersonicEvents.Finished(new SupersonicPlacement()));
    }

    public void onPause() { }
    public void onResume() { }
}

public static class Supersonic
{
    public static SupersonicAgent Agent { get; } = new SupersonicAgent();
}
