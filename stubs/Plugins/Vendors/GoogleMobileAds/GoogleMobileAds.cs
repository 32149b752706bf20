// Stand-in for Google Mobile Ads (AdMob, GoogleMobileAds.Api): banners and interstitials load on the next frame; banners keep shown/hidden, a shown interstitial opens and closes.
using System;
using System.Collections.Generic;
using VendorStandIns;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static AdSize SmartBanner { get; } = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        // Every banner created, so the host can see which are shown.
        public static readonly List<BannerView> Banners = new List<BannerView>();
        public AdPosition side { get; set; }
        public bool isLoaded, isShown, isDestroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { side = position; Banners.Add(this); }

        public void LoadAd(AdRequest request)
        {
            // Loading always succeeds a frame later, so OnAdFailedToLoad is never raised; the real
            // SDK can fail to fill.
            SdkCallbacks.Later(() =>
            {
                if (isDestroyed) return;
                isLoaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show() { isShown = true; }
        public void Hide() { isShown = false; }
        public void Destroy() { isShown = false; isDestroyed = true; }
    }

    public class InterstitialAd
    {
        // Ad unit ids of the interstitials shown, in order.
        public static readonly List<string> Shown = new List<string>();
        public readonly string adUnitId;
        bool m_Loaded, m_Destroyed;

        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // As with banners, loading never fails here and raises no load event.
            SdkCallbacks.Later(() => { if (!m_Destroyed) m_Loaded = true; });
        }

        public bool IsLoaded() => m_Loaded;

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            Shown.Add(adUnitId);
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            SdkCallbacks.Later(() => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
        }

        public void Destroy() { m_Destroyed = true; m_Loaded = false; }
    }
}
