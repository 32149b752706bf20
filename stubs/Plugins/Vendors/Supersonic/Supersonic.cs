// Stand-in for the Supersonic (ironSource) SDK: the rewarded video initialises, becomes available, and a shown video reports its reward through SupersonicEvents.
using System;
using System.Collections.Generic;
using VendorStandIns;

public class SupersonicError
{
    public int code;
    public string description;
    public override string ToString() => code + " : " + description;
}

public class SupersonicPlacement
{
    public string placementName, rewardName;
    public int rewardAmount;
}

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
    public string appKey, userId;
    public bool started, paused;

    public void start() { started = true; }

    public void initRewardedVideo(string appKey, string userId)
    {
        this.appKey = appKey;
        this.userId = userId;
        SdkCallbacks.Later(SupersonicEvents.InitSuccess);
    }

    public void showRewardedVideo()
    {
        Supersonic.Shown.Add("RewardedVideo");
        SupersonicEvents.Opened();
        SdkCallbacks.Later(() => SupersonicEvents.Finished(new SupersonicPlacement { placementName = "DefaultRewardedVideo", rewardName = "Virtual Item", rewardAmount = 1 }));
    }

    public void onPause() { paused = true; }
    public void onResume() { paused = false; }
}

public static class Supersonic
{
    // Rewarded videos shown, in order.
    public static readonly List<string> Shown = new List<string>();
    public static SupersonicAgent Agent { get; } = new SupersonicAgent();
}
