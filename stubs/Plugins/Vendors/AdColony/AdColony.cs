// Stand-in for the AdColony SDK: configured zones have a V4VC video available; showing one reports started, finished (shown) and the reward through its delegates.
using System.Collections.Generic;
using VendorStandIns;

public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool ad_was_shown);
    public delegate void V4VCResultDelegate(bool success, string name, int amount);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static V4VCResultDelegate OnV4VCResult;

    static readonly List<string> s_Zones = new List<string>();

    public static void SetCustomID(string id) { }

    public static void Configure(string version, string appId, params string[] zoneIds)
    {
        s_Zones.AddRange(zoneIds);
    }

    public static bool IsV4VCAvailable(string zoneId) => s_Zones.Contains(zoneId);

    /// <summary>
    /// popup_result is ignored, and every video pays the same fixed reward, unlike the real SDK's
    /// zone-set reward.
    /// </summary>
    public static bool ShowV4VC(bool popup_result, string zoneId)
    {
        if (!IsV4VCAvailable(zoneId)) return false;
        if (OnVideoStarted != null) OnVideoStarted();
        SdkCallbacks.Later(() =>
        {
            if (OnVideoFinished != null) OnVideoFinished(true);
            if (OnV4VCResult != null) OnV4VCResult(true, "reward", 1);
        });
        return true;
    }
}
