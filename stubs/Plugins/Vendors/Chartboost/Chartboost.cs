// Stand-in for the Chartboost SDK: caches an interstitial on the next frame; showing it displays and, a frame later, closes it through its events.
using System;
using System.Collections.Generic;
using VendorStandIns;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string m_Name;
        CBLocation(string name) { m_Name = name; }
        public static CBLocation Default { get; } = new CBLocation("Default");
        public override string ToString() => m_Name;
    }

    public static class Chartboost
    {
        static readonly HashSet<CBLocation> s_Cached = new HashSet<CBLocation>();

        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;

        public static void cacheInterstitial(CBLocation location)
        {
            // Caching always succeeds a frame later; the real SDK loads over the network and can
            // fail.
            SdkCallbacks.Later(() => s_Cached.Add(location));
        }

        public static bool hasInterstitial(CBLocation location) => s_Cached.Contains(location);

        public static void showInterstitial(CBLocation location)
        {
            if (!s_Cached.Remove(location)) return;
            if (didDisplayInterstitial != null) didDisplayInterstitial(location);
            SdkCallbacks.Later(() => { if (didCloseInterstitial != null) didCloseInterstitial(location); });
        }
    }
}
