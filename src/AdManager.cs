/*
 * Drives rewarded video and banner advertising across several ad SDKs from one scene object. Awake
 * stores the object in a static Instance field. Init then starts each SDK, subscribes to its
 * callbacks, preloads an AdMob interstitial plus top and bottom banners, and asks the server for a
 * provider priority list. ShowAdPlaylist walks that list and plays the first provider that reports
 * ready. The SDK callbacks do not grant rewards themselves; they set the addwatched or adSkiped
 * flags, and Update acts on those flags on a later frame before reloading ads. Static feature
 * flags decide which banners, refreshes and debug buttons are used.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using ChartboostSDK;
using System;
using LitJson;

/// <summary>
/// Being a MonoBehaviour, it receives Awake, Update, OnApplicationPause, OnLevelWasLoaded and
/// OnDestroy from Unity. Most static members reach instance state through Instance, so an AdManager
/// must have woken before they are called.
/// </summary>
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently woken AdManager. ShowAdPlaylist, isVideoAdAvailable and
    /// the banner helpers dereference it without a null check, while DestroyBannerAd returns early
    /// when it is null.
    /// </summary>
    public static AdManager Instance = null;
    public bool showdebuggui = false;

    /// <summary>
    /// Callback types taken by the three-argument ShowBannerAd. The success callback runs after the
    /// banner is shown. The failure callback runs when banners are disabled or the banner fails to
    /// load.
    /// </summary>
    public delegate void BannerAdShowFailed();

    public delegate void BannerAdShowSuccess();

    /// <summary>
    /// Feature switches that all start off, so nothing they gate happens until something sets them.
    /// AdAsEntryFee resets VideoAdCount on scene load. IsAdsEnabled together with BannerAdEnabled
    /// or PMBannerAdEnabled gates banners. The provider flags gate RefreshAds, isUnityAdsAvailable
    /// and the debug buttons.
    /// </summary>
    public static bool EntryAdEnabled = false;
    public static bool BannerAdEnabled = false;
    public static bool PMBannerAdEnabled = false;
    public static bool IsAdsEnabled = false;
    public static bool AdAsEntryFee = false;
    public static bool AdsForGameExit = false;
    public static bool UnityAdsEnabled = false;
    public static bool AdColonyAds = false;
    public static bool FlurryAdsEnabled = false;
    public static bool ChartboostAds = false;
    public static bool TapjoyAds = false;
    public static bool InMobiAds = false;
    public static bool AdmobAds = false;
    public static bool SupersonicAdsEnabled = false;
    /// <summary>
    /// Seconds an interstitial must stay open for the Chartboost and AdMob close handlers to count
    /// it as watched. With 10, closing after 12 s sets addwatched and closing after 8 s sets
    /// adSkiped. The test is strictly greater than, so exactly 10 s counts as skipped.
    /// </summary>
    public static float MinAdDuration = 10;
    public static int VideoAdCount = 0;

    /// <summary>
    /// These values are read from ConfigFile once, when the type is initialized. A later change to
    /// the ConfigFile member does not reach these fields.
    /// </summary>
    private static string UnityAdsGameId = ConfigFile.UnityAdsGameId;
    private static string inMobiAppId = ConfigFile.InMobiAppId;
    private static string AdmobUnitId = ConfigFile.AdmobUnitId;
    private static string AdmobBannerId = ConfigFile.AdmobBannerId;
    /// <summary>
    /// Placement used for every Unity Ads readiness check and every Show call in this class.
    /// </summary>
    private static string zoneID = ConfigFile.UnityZoneID;
    private static string FlurryVideoAdSpace = ConfigFile.FlurryVideoAdSpace;
    private static string FlurryFullScreenAdSpace = ConfigFile.FlurryFullScreenAdSpace;
    private static string FlurryTopBannerAdSpace = ConfigFile.FlurryTopBannerAdSpace;
    private static string supersonicAppKey = ConfigFile.SupersonicAppKey;
    private static string vungleAppIdAndroid = ConfigFile.VungleAppIdAndroid;
    private static string vungleAppIdIOS = ConfigFile.VungleAppIdIOS;

    /// <summary>
    /// Provider names in priority order, filled from the server. It stays null until
    /// GetServerAdConfig succeeds, and until then isVideoAdAvailable and ShowAd report no ad.
    /// </summary>
    public string[] adList;

    /// <summary>
    /// Set by SDK callbacks and consumed by Update, which clears them after acting. As a result,
    /// the reward and prompt work runs from Update rather than inside the SDK callback.
    /// </summary>
    bool addwatched = false;
    bool adSkiped = false;
    private float elapsed;
    /// <summary>
    /// Toggled by the first button of the debug panel. While it is true, the panel draws only that
    /// button.
    /// </summary>
    private bool hide;
    /// <summary>
    /// Written by BannerAdLoaded and BannerAdFailedToLoad, keyed by the position each BannerView
    /// carries in its side property. A position with no entry counts as unavailable.
    /// </summary>
    private Dictionary<AdPosition, bool> isBannerAdAvailable = new Dictionary<AdPosition, bool>();
    /// <summary>
    /// Follows Vungle's playable event and is cleared when a Vungle ad starts. A second play
    /// therefore waits for the next playable event.
    /// </summary>
    private bool vungleAdAvailable = false;
    private bool flurryVideoAd = false;
    /// <summary>
    /// Mirrors the last Supersonic availability event. It starts false, so Supersonic is passed
    /// over until that event arrives.
    /// </summary>
    private bool superSonicRewardedVideoAvailability = false;
    /// <summary>
    /// Set by ShowNosRewardAd and passed to onVideoAdCompleted as nos_reward when Update handles a
    /// watched ad. Update clears it after either a watched or a skipped outcome.
    /// </summary>
    private bool nosReward = false;
    /// <summary>
    /// The item a video reward is for; empty means a general reward. ShowAdPlaylist sets it, and
    /// Reset or onVideoAdCompleted clear it.
    /// </summary>
    private string carId = string.Empty;
    /// <summary>
    /// One BannerView per position. Each LoadBannerAd call replaces the entry for its position.
    /// </summary>
    private Dictionary<AdPosition, BannerView> adMobBannerAd = new Dictionary<AdPosition, BannerView>();
    private InterstitialAd adMobInterstitial;
    /// <summary>
    /// Shared by Chartboost and AdMob. It is set when an interstitial opens and read when it
    /// closes, to measure how long the ad was on screen.
    /// </summary>
    private DateTime adStartTime;
    /// <summary>
    /// Created on first use by PreloadTapJjoyVideo once Tapjoy is connected. Until then it is null,
    /// which keeps isTapjoyVideoReady false.
    /// </summary>
    public TapjoyUnity.TJPlacement directPlayPlacement;
    private BannerAdShowSuccess bannerAdShowSuccessCallback;
    private BannerAdShowFailed bannerAdShowFailedCallback;

    /// <summary>
    /// Registers this object as Instance before Init runs, so handlers and static helpers that go
    /// through Instance find it.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        Init();
    }

    /// <summary>
    /// Sends the user id and bundle identifier to the ad-priority endpoint. On success it parses
    /// the reply as a JSON array of provider names into adList; for example, ["Vungle","UnityAds"]
    /// makes Vungle the first provider tried. On error only a log line is written and adList keeps
    /// its previous value, which is null on the first run.
    /// </summary>
    private IEnumerator GetServerAdConfig()
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle",GameConfig.bundleIdentifier);
        WWW downloder = RequestManager.Get(ConfigFile.AD_PRIORITY_URL, form);
        // Waits for the request to finish before error and text are read.
        yield return downloder;
        if (downloder.error == null)
        {
            adList = JsonMapper.ToObject<string[]>(downloder.text);
        }
        else
        {
            
            Debug.LogError("GetServerAdConfig : "+ downloder.error);
        }
    }

    /// <summary>
    /// The priority request is started first but completes later. Until it does, adList is null,
    /// and video ads report unavailable. Init is also what Awake calls; calling it again would add
    /// every event handler a second time, so each event would run its handler twice.
    /// </summary>
    public void Init()
    {
        StartCoroutine(GetServerAdConfig());
        Debug.Log("AdManager Init start");
        // Unity Ads is initialized only on platforms it supports; on other platforms only a log
        // line is written.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(UnityAdsGameId);
        }
        else
        {
            Debug.Log("Platform not supported");
        }
        // Supersonic rewarded video is started with the user id, which ties its rewards to this
        // user.
        Supersonic.Agent.start();
        Supersonic.Agent.initRewardedVideo(supersonicAppKey, ConfigFile.UserId);
        
        TapjoyUnity.Tapjoy.SetUserID(ConfigFile.UserId);
        Dictionary<string, string> flags = new Dictionary<string, string>(); 

        //register for interstitial events
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        // Caches a Chartboost interstitial up front, so hasInterstitial can already be true when
        // ShowAd checks it.
        Chartboost.cacheInterstitial(CBLocation.Default);

        // The AdMob interstitial is created and loaded here whatever the value of AdmobAds.
        // RefreshAds replaces it only when AdmobAds is set.
        this.adMobInterstitial = new InterstitialAd(AdmobUnitId);
        this.adMobInterstitial.OnAdOpening += AdmobAdOpened;
        this.adMobInterstitial.OnAdClosed += AdmobAdClosed;
        this.adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;

        AdRequest request = new AdRequest.Builder().Build();
        this.adMobInterstitial.LoadAd(request);

        // Both banners are loaded and hidden straight away, so a later ShowBannerAd can show one
        // without waiting for a load.
        LoadBannerAd(AdPosition.Top);
        LoadBannerAd(AdPosition.Bottom);
         
        SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent += VideoStartEvent;
        SupersonicEvents.onVideoEndEvent += VideoEndEvent;

        // Add the event listeners
        TapjoyUnity.Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure += HandleConnectFailure;
        TapjoyUnity.TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady += HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow += HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TapjoyUnity.TJPlacement.OnVideoStart += HandleVideoStart;
        TapjoyUnity.TJPlacement.OnVideoError += HandleVideoError;
        TapjoyUnity.TJPlacement.OnVideoComplete += HandleVideoComplete;

        // Connect is called only when Tapjoy is not already connected. HandleConnectSuccess then
        // preloads the placement.
        if (!TapjoyUnity.Tapjoy.IsConnected)
        {
            TapjoyUnity.Tapjoy.Connect();
        }

        // Vungle takes separate Android and iOS ids; the third argument is an empty string.
        Vungle.init(vungleAppIdAndroid, vungleAppIdIOS, string.Empty);
        Vungle.onAdStartedEvent += VungleOnAdStartedEvent;
        Vungle.onAdFinishedEvent += VungleOnAdFinishedEvent;
        Vungle.adPlayableEvent += VungleAdPlableEvent;
        Vungle.onLogEvent += VungleLogEvent;

        Debug.Log("AdManager -> Init finished");
        // Invoke finds RefreshAds by its string name. Renaming that method would make this call
        // stop working with no compile error.
        Invoke("RefreshAds", 3.0f);
    }

    /// <summary>
    /// Reloads interstitial and video content three seconds after Init and after every outcome
    /// Update handles. For AdMob it builds a new interstitial with fresh handlers instead of
    /// reloading the old one. The field then points at the new object, and OnDestroy unsubscribes
    /// and destroys only that object.
    /// </summary>
    private void RefreshAds()
    {
        if (AdmobAds)
        {
            this.adMobInterstitial = new InterstitialAd(AdmobUnitId);
            this.adMobInterstitial.OnAdOpening += AdmobAdOpened;
            this.adMobInterstitial.OnAdClosed += AdmobAdClosed;
            this.adMobInterstitial.OnAdFailedToLoad += AdmobAdFailedToLoad;

            AdRequest request = new AdRequest.Builder().Build();
            this.adMobInterstitial.LoadAd(request);
        }
        // Chartboost is cached only when its flag is on and no interstitial is cached already.
        if (!Chartboost.hasInterstitial(CBLocation.Default) && ChartboostAds)
        {
            Chartboost.cacheInterstitial(CBLocation.Default);
        }
        if (TapjoyAds)
        {
            PreloadTapJjoyVideo();
        }
    }

     void OnDisable()
    {
        Debug.Log("OnDisable");
    }


    /// <summary>
    /// Undoes the subscriptions made in Init, so static SDK events stop calling into this destroyed
    /// object. It also destroys the current AdMob interstitial and every banner.
    /// </summary>
    void OnDestroy()
    {
       
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        //remove interstitial listeners

        this.adMobInterstitial.OnAdOpening -= AdmobAdOpened;
        this.adMobInterstitial.OnAdClosed -= AdmobAdClosed;
        this.adMobInterstitial.OnAdFailedToLoad -= AdmobAdFailedToLoad;

        this.adMobInterstitial.Destroy();

        // Each banner is unhooked from the shared load handlers before it is destroyed.
        foreach(AdPosition key in adMobBannerAd.Keys)
        {
            BannerView bannerView = adMobBannerAd[key];
            bannerView.OnAdLoaded -= BannerAdLoaded;
            bannerView.OnAdFailedToLoad -= BannerAdFailedToLoad;
            bannerView.Destroy();
        }

        SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
        SupersonicEvents.onVideoEndEvent -= VideoEndEvent;


        TapjoyUnity.Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure -= HandleConnectFailure;

        TapjoyUnity.TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TapjoyUnity.TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TapjoyUnity.TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TapjoyUnity.TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TapjoyUnity.TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        TapjoyUnity.TJPlacement.OnVideoStart -= HandleVideoStart;
        TapjoyUnity.TJPlacement.OnVideoError -= HandleVideoError;
        TapjoyUnity.TJPlacement.OnVideoComplete -= HandleVideoComplete;


        Vungle.onAdStartedEvent -= VungleOnAdStartedEvent;
        Vungle.onAdFinishedEvent -= VungleOnAdFinishedEvent;
        Vungle.adPlayableEvent -= VungleAdPlableEvent;
        Vungle.onLogEvent -= VungleLogEvent;
    }


    /// <summary>
    /// When AdAsEntryFee is on, VideoAdCount starts again at zero on each scene load.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (AdAsEntryFee)
        {
            VideoAdCount = 0;
        }
    }
    /// <summary>
    /// Passes pause and resume on to the Supersonic and Vungle SDKs, which both expose explicit
    /// pause hooks.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Debug.Log("AdManager app pause");
            Supersonic.Agent.onPause();
            Vungle.onPause();
        }
        else
        {
            Debug.Log("AdManager app Resume");
            Supersonic.Agent.onResume();
            Vungle.onResume();
        }

    }



    /// <summary>
    /// Handles at most one watched and one skipped outcome per frame. A watched ad calls
    /// onVideoAdCompleted with the current nosReward, and only afterwards are the flags cleared. If
    /// that call throws, addwatched stays set and the call repeats on the next frame.
    /// </summary>
    void Update()
    {
        if (addwatched)
        {
            onVideoAdCompleted(true,nosReward);
            addwatched = false;
            nosReward = false;
            RefreshAds();
        }
        // A skipped ad grants nothing and clears nosReward. It shows the don't-skip prompt, then
        // RefreshAds loads the next ad.
        if (adSkiped)
        {
            adSkiped = false;
            nosReward = false;
            GameObject dontskip = GuiManager.ShowDontSkipVideoAd();
            GuiManager.SetGui(dontskip, string.Empty);
            RefreshAds();
        }
    }

    /// <summary>
    /// Clears the reward target, so the next watched video takes the empty-id branch of
    /// onVideoAdCompleted.
    /// </summary>
    public void Reset()
    {
        carId = string.Empty;
    }

    /// <summary>
    /// Dereferences Instance, so it must not run before an AdManager has woken.
    /// </summary>
    public static bool isVideoAdAvailable()
    {
        return Instance._IsVideoAdAvailable();
    }

    /// <summary>
    /// Follows the same loop as ShowAd but shows nothing. It returns true at the first provider in
    /// adList that is ready. Names are matched case-sensitively, unknown names are ignored, and a
    /// null or empty list gives false. Only UnityAds is tied to its enable flag here; the other
    /// providers are checked whatever their flags say.
    /// </summary>
    private bool _IsVideoAdAvailable()
    {
        for (int i = 0; adList != null && i < adList.Length; i++)
        {
            string adProvider = adList[i];
            switch (adProvider)
            {
                case "UnityAds":
                    if (isUnityAdsAvailable())
                        return true;
                    break;
                case "AdColony":
                    if (AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId))
                        return true;
                    break;
                case "TapJoy":
                    if (Instance != null && Instance.isTapjoyVideoReady())
                        return true;
                    break;
                case "AdMob":
                    if (Instance != null)
                    {
                        if (Instance.adMobInterstitial != null && Instance.adMobInterstitial.IsLoaded())
                            return true;
                    }
                    break;
                case "SupersonicAds":
                    if (Instance != null)
                    {
                        if (Instance.superSonicRewardedVideoAvailability)
                            return true;
                    }
                    break;
                case "Chartboost":
                    if (Chartboost.hasInterstitial(CBLocation.Default))
                        return true;
                    break;
                case "Vungle":
                    if (Instance != null)
                    {
                        if (Instance.vungleAdAvailable)
                            return true;
                    }
                    break;
            }
        }

        return false;
    }
        
    /// <summary>
    /// Walks adList in order and starts the first provider that reports ready, then returns true.
    /// False means nothing in the list was ready or the list has not arrived. For example, with
    /// ["Chartboost","UnityAds"] and no cached Chartboost interstitial, Unity Ads plays. Starting
    /// an ad only begins playback; the reward comes later, when that provider's callback sets
    /// addwatched.
    /// </summary>
    private bool ShowAd()
    {
        for (int i = 0; adList != null && i < adList.Length; i++)
        {
            string adProvider = adList[i];
            switch (adProvider)
            {
                case "UnityAds":
                    if (isUnityAdsAvailable())
                    {
                        LoadUnityAd();
                        return true;
                    }       
                    break;
                case "AdColony":
                    if (AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId))
                    {
                        PlayAdColonyAd(InitializeAdColony.ZoneId);
                        return true;
                    }
                    break;
                case "TapJoy":
                    if (Instance != null && Instance.isTapjoyVideoReady())
                    {
                        Instance.ShowTapjoyVideo();
                        return true;
                    }
                    break;
                case "AdMob":
                    if (Instance != null)
                    {
                        if (Instance.adMobInterstitial != null && Instance.adMobInterstitial.IsLoaded())
                        {
                            Instance.adMobInterstitial.Show();
                            return true;
                        }
                    }
                    break;
                case "SupersonicAds":
                    if (Instance.superSonicRewardedVideoAvailability)
                    {
                        Supersonic.Agent.showRewardedVideo();
                        return true;
                    }
                    break;
                case "Chartboost":
                    if (Chartboost.hasInterstitial(CBLocation.Default))
                    {
                        Chartboost.showInterstitial(CBLocation.Default);
                        return true;
                    }
                    break;
                case "Vungle":
                    if (Instance != null)
                    {
                        if (Instance.vungleAdAvailable)
                        {
                            // Vungle plays as incentivized and tagged with the user id. Completion
                            // is reported through VungleOnAdFinishedEvent.
                            Dictionary<string, object> options = new System.Collections.Generic.Dictionary<string, object>();
                            options["incentivized"] = true;
                            options["userTag"] = ConfigFile.UserId;
                            Vungle.playAdWithOptions(options);
                            return true;
                        }
                    }
                    break;
            }
        }
        

        return false;
    }

    /// <summary>
    /// Reuses the carId already stored, so a follow-up video stays tied to the same item.
    /// </summary>
    public static void ShowAdPlaylist()
    {
        ShowAdPlaylist(Instance.carId);
    }

    /// <summary>
    /// Stores the target before showing, so onVideoAdCompleted knows which item to reward. When no
    /// provider is ready it opens the no-ad dialog, and carId stays set.
    /// </summary>
    public static void ShowAdPlaylist(string car_id)
    {
        Instance.carId = car_id;
        if (!Instance.ShowAd())
        {
            GameObject noad = GuiManager.ShowNoAdAvailable();
            GuiManager.SetGui(noad, string.Empty);
        }
    }


    /// <summary>
    /// Grants the reward after a watched video. With a carId it records the watch through
    /// GameData.VideoAdWatched and reads the stored watch count for that car. If a product config
    /// exists and the count is below maxAdCount, it opens the ads playlist UI and starts its timer
    /// for the same car; otherwise carId is cleared. For example, with maxAdCount 3 a count of 2
    /// reopens the playlist, while 3 clears carId. Without a carId it records a general reward
    /// carrying nos_reward.
    /// </summary>
    public void onVideoAdCompleted(bool watched, bool nos_reward)
    {
        Debug.Log("onVideoAdCompleted : - " + watched + " - for car : " + carId + " - nosReward : "+nos_reward);
        if (watched)
        {
            if (!string.IsNullOrEmpty(carId))
            {
                GameData.VideoAdWatched(carId, false);
                ProductConfiguration config = NetworkChecker.Instance.GetProductConfigById(carId);
                if (config != null)
                {
                    int watchcount = 0;
                    if (GameData.Current.ad_video_watched_cars.ContainsKey(carId))
                    {
                        watchcount = GameData.Current.ad_video_watched_cars[carId];
                    }
                    if (watchcount < config.maxAdCount)
                    {
                        GameObject adauto = GuiManager.SetGui("AdsPlaylist (UI)", string.Empty);
                        CameraRotate.instance.DisableRotating = 1000f;
                        AdsPlaylist playList = adauto.GetComponent<AdsPlaylist>();
                        if (playList)
                        {
                            playList.StartTimer(carId);
                        }
                    }
                    else
                    {
                        carId = string.Empty;
                    }
                }
            }
            else
            {
                GameData.VideoAdWatched(string.Empty, nos_reward);
            }
        }
        else
        {
            Debug.Log("Wacthed video acknowledge : " + watched);
        }
    }

    /// <summary>
    /// Plays Unity Ads directly and skips adList. Reset clears carId and nosReward is set, so
    /// Update passes true to onVideoAdCompleted once UnityAdCallback reports Finished. If Unity Ads
    /// is not ready, nothing changes except a logged error.
    /// </summary>
    public static void ShowNosRewardAd()
    {
        if (isUnityAdsAvailable())
        {
            Instance.Reset();
            Instance.nosReward = true;
            ShowOptions options = new ShowOptions();
            // Colons in the user id become underscores for gamerSid; for example, "ab:cd" becomes
            // "ab_cd".
            options.gamerSid = ConfigFile.UserId.Replace(":", "_");
            options.resultCallback = Instance.UnityAdCallback;
            Advertisement.Show(zoneID, options);
        }
        else
        {
            Debug.LogError(" Advertisement is Not Ready ");
        }
    }

    /// <summary>
    /// Banners are allowed only when three things hold: IsAdsEnabled is set, the RemoveAds
    /// preference is not the string "true", and BannerAdEnabled is set. The preference defaults to
    /// "false" when absent. Equals is case-sensitive, so a stored "True" does not count as removed.
    /// </summary>
    public static bool ShouldShowAds()
    {
        string removeAds = PlayerPrefsWrapper.GetString("RemoveAds", "false");
        if (!IsAdsEnabled || removeAds.Equals("true") || !BannerAdEnabled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies the same test as ShouldShowAds, but gated by PMBannerAdEnabled instead of
    /// BannerAdEnabled.
    /// </summary>
    public static bool ShouldShowPMBannerAds()
    {
        string removeAds = PlayerPrefsWrapper.GetString("RemoveAds", "false");
        if (!IsAdsEnabled || removeAds.Equals("true") || !PMBannerAdEnabled)
        {
            return false;
        }
        return true;
    }

    public static void ShowPlayGameAd()
    {
    }


    /// <summary>
    /// Hides every banner through DestroyBannerAd before it checks the exit-ad conditions.
    /// </summary>
    public static void ShowGameExitAd()
    {
        DestroyBannerAd();
        string removeAds = PlayerPrefsWrapper.GetString("RemoveAds", "false");
        if (!IsAdsEnabled || removeAds.Equals("true") || !AdsForGameExit)
        {
            return;
        }
    }

    /// <summary>
    /// Returns the last load result for the position. A position that has never reported a result
    /// gives false and logs an error.
    /// </summary>
    public static bool IsBannerAdAvailable(AdPosition side)
    {
        bool available;
        if (Instance.isBannerAdAvailable.TryGetValue(side, out available))
        {
            return available;
        }
        Debug.LogError("IsBannerAdAvailable value not found " + side);
        return false;
    }

    /// <summary>
    /// Builds a new smart banner for the position, starts loading it and hides it at once, so
    /// loading never puts it on screen by itself. The load result arrives later in BannerAdLoaded
    /// or BannerAdFailedToLoad.
    /// </summary>
    void LoadBannerAd(AdPosition side)
    {        
        BannerView bannerView = new BannerView(AdmobBannerId, AdSize.SmartBanner, side);
        // The position is stored on the view, so the shared handlers know which entry of
        // isBannerAdAvailable to update.
        bannerView.side = side;

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.OnAdLoaded += BannerAdLoaded;
        bannerView.OnAdFailedToLoad += BannerAdFailedToLoad;
        bannerView.LoadAd(request);
        bannerView.Hide();
        adMobBannerAd[side] = bannerView;
    }

    /// <summary>
    /// Works like the two-argument form, but wraps the shared handlers in lambdas. Those lambdas
    /// run onSuccess or onFail after the availability flag has been updated.
    /// </summary>
    void LoadBannerAd(AdPosition side,BannerAdShowSuccess onSuccess, BannerAdShowFailed onFail)
    {
        BannerView bannerView = new BannerView(AdmobBannerId, AdSize.SmartBanner, side);
        bannerView.side = side;

        AdRequest request = new AdRequest.Builder().Build();
        bannerView.OnAdLoaded += (sender,e)=>{
            BannerAdLoaded(sender,e);
            if(onSuccess!=null)
               onSuccess();
        };
        bannerView.OnAdFailedToLoad += (sender,e)=>{
            BannerAdFailedToLoad(sender,e);
            if(onFail!=null)
                onFail();
        };
        bannerView.LoadAd(request);
        bannerView.Hide();
        adMobBannerAd[side] = bannerView;
    }

    /// <summary>
    /// Shows the stored banner if its last load succeeded. Otherwise it reloads the banner and
    /// calls Show on the new view right away, before that view's load has finished.
    /// </summary>
    public static void ShowBannerAd(AdPosition side)
    {
        if (!ShouldShowAds())
        {
            return;
        }
        if (Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side])
        {
            Instance.adMobBannerAd[side].Show();
        }
        else
        {
            Instance.LoadBannerAd(side);
            Instance.adMobBannerAd[side].Show();
        }
    }

    /// <summary>
    /// Callback form of ShowBannerAd. onFail runs when banners are disabled or the load fails, and
    /// onSuccess runs after Show. When the banner has to load first, both Show and onSuccess wait
    /// for the load event instead of running at once.
    /// </summary>
    public static void ShowBannerAd(AdPosition side,BannerAdShowSuccess onSuccess, BannerAdShowFailed onFail)
    {
        if (!ShouldShowAds())
        {
            if(onFail!=null)
                onFail();
            return;
        }
        if (Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side])
        {
            Instance.adMobBannerAd[side].Show();
            if(onSuccess!=null)
               onSuccess();
        }
        else
        {
            Instance.LoadBannerAd(side, ()=>{
                Instance.adMobBannerAd[side].Show();
                if(onSuccess!=null)
                    onSuccess();
            },onFail);
        }
    }

    /// <summary>
    /// Follows the same flow as the two-argument ShowBannerAd, gated by ShouldShowPMBannerAds. Both
    /// kinds share the same views and availability map, so a PM banner and a normal banner at one
    /// position are the same BannerView.
    /// </summary>
    public static void ShowPMBannerAd(AdPosition side)
    {
        if (!ShouldShowPMBannerAds())
        {
            return;
        }
        if (Instance.isBannerAdAvailable.ContainsKey(side) && Instance.isBannerAdAvailable[side])
        {
            Instance.adMobBannerAd[side].Show();
        }
        else
        {
            Instance.LoadBannerAd(side);
            Instance.adMobBannerAd[side].Show();
        }
    }

    /// <summary>
    /// Records the failure for the sender's position. A later ShowBannerAd for that side then
    /// reloads the banner instead of showing it.
    /// </summary>
    static void BannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        BannerView bannerView = (BannerView)sender;
        Instance.isBannerAdAvailable[bannerView.side] = false;
        Debug.LogError("BannerAdFailedToLoad : " + e.Message);
    }

    /// <summary>
    /// Marks the sender's position as loaded. It is static and reaches the map through Instance.
    /// </summary>
    static void BannerAdLoaded(object sender, System.EventArgs e)
    {
        BannerView bannerView = (BannerView)sender;
        Instance.isBannerAdAvailable[bannerView.side] = true;
    }

    

    /// <summary>
    /// Hides each banner while keeping the views and their availability entries, so a later
    /// ShowBannerAd can show them again. It returns at once when no AdManager has woken.
    /// </summary>
    public static void DestroyBannerAd()
    {
        if (Instance == null)
        {
            return;
        }
        foreach (AdPosition key in Instance.adMobBannerAd.Keys)
        {
            BannerView bannerView = Instance.adMobBannerAd[key];
            if (bannerView != null)
            {                
                bannerView.Hide();
            }
        }
    }

    /// <summary>
    /// Draws a column of test buttons, one per enabled provider. Each button is labelled with that
    /// provider's current readiness and starts its ad directly, without going through adList. The
    /// first provider row sits at y 130 (100 plus the 20 row height plus 10), and each drawn row
    /// moves the next one down by 60.
    /// </summary>
    void OnGUI_DummyNaming()
    {
        GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.MiddleCenter;
        style.normal.textColor = Color.white;
        style.wordWrap = true;

        float X = Screen.width / 2;
        float OffsetUP = 60;
        float ButtonWidth = 300;
        float ButtonHeight = 50;
        float RowHeight = 20;



        //AdManager Test

        float mltr_Y = 100;
        mltr_Y = mltr_Y + RowHeight + 10;
        // The toggle button is always drawn. While hide is true, the rest of the panel is skipped.
        if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), (hide) ? "Show logs" : "Hide logs"))
        {
            hide = !hide;
        }
        if (hide)
        {
            return;
        }
        mltr_Y = mltr_Y + OffsetUP;

        if (UnityAdsEnabled)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Unity Ad : " + isUnityAdsAvailable()))
            {
                if (isUnityAdsAvailable())
                {
                    LoadUnityAd();
                }
                else
                {
                    Debug.Log("Unity ads are not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        if (AdColonyAds)
        {
            bool Available_Vungue4 = AdColony.IsV4VCAvailable(InitializeAdColony.ZoneId);

            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show AdColony Ad : " + Available_Vungue4))
            {
                if (Available_Vungue4)
                {
                    // AdColony's delegates are assigned rather than added, so each show replaces
                    // any earlier handlers.
                    AdColony.OnVideoStarted = Instance.AdColonyVideoStarted;
                    AdColony.OnVideoFinished = Instance.AdColonyVideoFinished;
                    AdColony.OnV4VCResult = Instance.AdColonyV4VCResult;
                    AdColony.ShowV4VC(false, InitializeAdColony.ZoneId);
                }
                else
                {
                    Debug.Log("Adcolony ads are not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        if (SupersonicAdsEnabled)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Supersonic Ad : " + superSonicRewardedVideoAvailability))
            {

                if (superSonicRewardedVideoAvailability)
                {
                    Supersonic.Agent.showRewardedVideo();
                }
                else
                {
                    Debug.Log("Supersonic ads are not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        if (ChartboostAds)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Chartboost Ad : " + Chartboost.hasInterstitial(CBLocation.Default)))
            {
                if (Chartboost.hasInterstitial(CBLocation.Default))
                {
                    Chartboost.showInterstitial(CBLocation.Default);
                }
                else
                {
                    Debug.Log("Chartboost ads are not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        if (TapjoyAds)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Tapjoy Ad : " + isTapjoyVideoReady()))
            {
                if (isTapjoyVideoReady())
                {
                    ShowTapjoyVideo();
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        if (AdmobAds)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Admob Ad : " + adMobInterstitial.IsLoaded()))
            {
                if (adMobInterstitial.IsLoaded())
                {
                    adMobInterstitial.Show();
                }
                else
                {
                    Debug.Log("admob ads are not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

        // The Vungle row has no enable flag and is drawn every time.
        bool VungleAdPlable = true;
        if (VungleAdPlable)
        {
            if (GUI.Button(new Rect(10, mltr_Y, ButtonWidth, ButtonHeight), "Show Vungle Ad : " + vungleAdAvailable))
            {
                if (vungleAdAvailable)
                {
                    // Plays with empty options, unlike ShowAd, which marks the play incentivized
                    // and tags the user.
                    Vungle.playAdWithOptions(new Dictionary<string, object>());
                }
                else
                {
                    Debug.Log("Vungle Ad is not ready");
                }
            }
            mltr_Y = mltr_Y + OffsetUP;
        }

    
        
    }

    //================================================
    // Unity Function

    public static bool isUnityAdsAvailable()
    {
        // True only when three things hold: the flag is on, the zone is ready, and no Unity ad is
        // already showing.
        return UnityAdsEnabled && Advertisement.IsReady(zoneID) && !Advertisement.isShowing;
    }

    /// <summary>
    /// Shows a Unity ad in zoneID, with the user id as gamerSid and UnityAdCallback handling the
    /// result. Readiness is checked again here, so a caller that skips the check gets only a logged
    /// error.
    /// </summary>
    public static void LoadUnityAd()
    {
        if (isUnityAdsAvailable())
        {
            ShowOptions options = new ShowOptions();
            options.gamerSid = ConfigFile.UserId.Replace(":", "_");
            options.resultCallback = Instance.UnityAdCallback;
            Advertisement.Show(zoneID, options);
        }
        else
        {
            Debug.LogError(" Advertisement is Not Ready ");
        }
    }

    /// <summary>
    /// Only Finished counts. It makes every LoadAd in the scene re-check its ads and sets
    /// addwatched for Update to reward. Skipped and Failed do nothing, so no don't-skip prompt
    /// appears and nosReward stays set until the next handled outcome.
    /// </summary>
    void UnityAdCallback(ShowResult result)
    {
        Debug.Log("UnityAdCallback : " + result);
        

        if (result == ShowResult.Skipped || result == ShowResult.Failed)
        {

        }
        else if (result == ShowResult.Finished)
        {
            LoadAd[] ads_controller = GameObject.FindObjectsOfType<LoadAd>();
            foreach (LoadAd ad in ads_controller)
            {
                ad.CheckForAds();
            }
            Instance.addwatched = true;
        }
    }

    //================================================
    // AdColony Function
    public static void PlayAdColonyAd(string zoneId)
    {
        Debug.Log("preparing to play PlayAdColonyAd :" + zoneId);
        if (AdColony.IsV4VCAvailable(zoneId))
        {
            Debug.Log("Play AdColony Video zoneid :" + zoneId);
            AdColony.OnVideoStarted = Instance.AdColonyVideoStarted;
            AdColony.OnVideoFinished = Instance.AdColonyVideoFinished;
            AdColony.OnV4VCResult = Instance.AdColonyV4VCResult;
            AdColony.ShowV4VC(false, InitializeAdColony.ZoneId);
        }
        else
        {
            Debug.Log("AdColony ad is not available zoneid : " + zoneId);
        }
    }

    void AdColonyVideoStarted()
    {
        Debug.Log("AdColonyVideoStarted");
        // Pause the game while the video ad plays.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Restores normal time and sets addwatched to ad_was_shown. An ad that was not shown leaves
    /// addwatched false, which also drops a watched flag still pending from another provider.
    /// </summary>
    public void AdColonyVideoFinished(bool ad_was_shown)
    {
        Time.timeScale = 1f;
        Debug.Log("AdColonyVideoFinished ad_was_shown : " + ad_was_shown.ToString());
        addwatched = ad_was_shown;
    }

    /// <summary>
    /// Only logs the result; the reward depends on AdColonyVideoFinished instead.
    /// </summary>
    public void AdColonyV4VCResult(bool success, string name, int amount)
    {
        Debug.Log("AdColonyV4VCResult with success: " + success);
    }

    //================================================
    // Flurry Function
    void adAvailableForSpaceEvent(string adSpace)
    {
        if (FlurryVideoAdSpace.Equals(adSpace))
        {
            flurryVideoAd = true;
        }
    }

    void adNotAvailableForSpaceEvent(string adSpace)
    {
        if (FlurryVideoAdSpace.Equals(adSpace))
        {
            flurryVideoAd = false;
        }
    }

    /// <summary>
    /// Pauses the game while a Flurry video plays. FlurryVideoFinished resumes it and always counts
    /// the video as watched, whatever its length.
    /// </summary>
    public void FlurryVideoStarted(string adspace)
    {
        Time.timeScale = 0f;
        Debug.Log("FlurryVideoStarted adspace : " + adspace.ToString());
    }

    public void FlurryVideoFinished(string adspace)
    {
        Time.timeScale = 1f;
        Debug.Log("FlurryVideoFinished adspace : " + adspace.ToString());
        addwatched = true;
    }

    //================================================
    // Chartboost Function
    void didDisplayInterstitial(CBLocation location)
    {
        adStartTime = DateTime.Now;
        Debug.Log(string.Format("Chartboost didDisplayInterstitial {0}", location));
    }

    /// <summary>
    /// The interval is wall-clock time from DateTime.Now. For example, 15 s on screen against the
    /// default 10 counts as watched, while 6 s leads to the don't-skip prompt.
    /// </summary>
    void didCloseInterstitial(CBLocation location)
    {
        TimeSpan interval = DateTime.Now.Subtract(adStartTime);
        if (interval.TotalSeconds > MinAdDuration)
        {
            addwatched = true;
        }
        else
        {
            adSkiped = true;
        }
        Debug.Log(string.Format("Chartboost didCloseInterstitial {0}", location));
    }

    //================================================
    // Tapjoy Function

    void PreloadTapJjoyVideo()
    {
       if (!TapjoyUnity.Tapjoy.IsConnected){
            Debug.LogError("Tapjoy not connected...");
            return;
        }
        if(directPlayPlacement == null){
            directPlayPlacement = TapjoyUnity.TJPlacement.CreatePlacement(ConfigFile.TapjoyPlacementName);
        }
        if(directPlayPlacement != null && !directPlayPlacement.IsContentReady ()){
            directPlayPlacement.RequestContent ();
        }
    }

    /// <summary>
    /// Shows the placement only when its content is ready. Completion comes back through
    /// HandleVideoComplete.
    /// </summary>
    void ShowTapjoyVideo()
    {
        if (!TapjoyUnity.Tapjoy.IsConnected)
        {
            Debug.LogError("Tapjoy not connected...");
            return;
        }
        if (directPlayPlacement != null && directPlayPlacement.IsContentReady())
        {
            directPlayPlacement.ShowContent();
        }
        else
        {
            Debug.LogError("ShowTapjoyVideo content status : " + directPlayPlacement.IsContentReady());
        }

    }

    bool isTapjoyVideoReady()
    {
        return directPlayPlacement != null && directPlayPlacement.IsContentReady();
    }

    public void HandleVideoStart(TapjoyUnity.TJPlacement p)
    {
        Debug.Log("Tapjoy: onTapjoyVideoStarted");
    }

    public void HandleVideoError(TapjoyUnity.TJPlacement p, string error)
    {
        Debug.Log("Tapjoy: HandleVideoError placement : " + p.GetName ()+ "...error " + error);
    }

    /// <summary>
    /// Any completed Tapjoy video counts as watched, with no minimum duration.
    /// </summary>
    public void HandleVideoComplete(TapjoyUnity.TJPlacement p)
    {
        addwatched = true;
        Debug.Log("Tapjoy: onTapjoyVideoComplete");
    }

    /// <summary>
    /// Preloads as soon as the connection succeeds, because PreloadTapJjoyVideo does nothing while
    /// Tapjoy is disconnected.
    /// </summary>
    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");
        PreloadTapJjoyVideo();
    }

    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
    }

    public void HandleViewWillOpen(int viewType)
    {
        Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);

    }

    /// <summary>
    /// Pauses the game while a Tapjoy view is open; HandleViewDidClose sets normal speed again.
    /// </summary>
    public void HandleViewDidOpen(int viewType)
    {
        Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
        Time.timeScale = 0f;

    }

    public void HandleViewWillClose(int viewType)
    {
        Debug.Log("C#: HandleViewWillClose, viewType: " + viewType);
    }

    public void HandleViewDidClose(int viewType)
    {
        Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
        Time.timeScale = 1f;
    }


    /// <summary>
    /// Subscribed in Init and removed in OnDestroy, but it takes no action. Readiness is polled
    /// through IsContentReady instead.
    /// </summary>
    public void HandlePlacementRequestSuccess(TapjoyUnity.TJPlacement placement)
    {
    }

    public void HandlePlacementRequestFailure(TapjoyUnity.TJPlacement placement, string error)
    {

    }

    public void HandlePlacementContentReady(TapjoyUnity.TJPlacement placement)
    {

    }

    public void HandlePlacementContentShow(TapjoyUnity.TJPlacement placement)
    {

    }

    public void HandlePlacementContentDismiss(TapjoyUnity.TJPlacement placement)
    {

    }

    /// <summary>
    /// Counts an InMobi incentive completion as watched.
    /// </summary>
    void onIncentCompleted(Dictionary<string, object> dict)
    {
        addwatched = true;
        Debug.Log("InMobi: onIncentCompleted");
    }

    //================================================
    // AdMob Function
     public void AdmobAdOpened(object sender, System.EventArgs args)
     {
        adStartTime = DateTime.Now;
        Debug.Log("AdmobAdOpened : ");
		Time.timeScale = 0f;
     }
     /// <summary>
     /// Resumes the game first, then applies the same duration rule as Chartboost. More than
     /// MinAdDuration seconds counts as watched; for example, 4 s open with the default 10 sets
     /// adSkiped, and the next Update shows the don't-skip prompt.
     /// </summary>
     public void AdmobAdClosed(object sender, System.EventArgs args)
     {
		Time.timeScale = 1f;
        TimeSpan interval = DateTime.Now.Subtract(adStartTime);
        if (interval.TotalSeconds > MinAdDuration)
        {
            addwatched = true;
            Debug.Log("AdmobAdClosed Watched : true");
        }
        else
        {
            adSkiped = true;
            Debug.Log("AdmobAdClosed Watched : false");
        }
     }
     /// <summary>
     /// Only logs. The interstitial stays unloaded until RefreshAds builds a new one, which it does
     /// only when AdmobAds is set.
     /// </summary>
     public void AdmobAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
     {
        Debug.Log("AdmobAdFailedToLoad Failed to load: " + args.Message);
     }

    //================================================
    // Supersonic Function

     void RewardedVideoInitSuccessEvent()
     {
         Debug.Log("Supersonic : RewardedVideoInitSuccessEvent");
     }
     void RewardedVideoInitFailEvent(SupersonicError error)
     {
        Debug.Log("Supersonic : Init rewarded video error " + error);
     }
     /// <summary>
     /// Pauses the game while a Supersonic video is open; the closed event resumes it.
     /// </summary>
     void RewardedVideoAdOpenedEvent()
     {
		Time.timeScale = 0f;
        Debug.Log("Supersonic : RewardedVideoAdOpenedEvent");
     }
     void RewardedVideoAdClosedEvent()
     {
		Time.timeScale = 1f;
        Debug.Log("Supersonic : RewardedVideoAdClosedEvent");
     }
     /// <summary>
     /// Keeps the readiness flag that ShowAd and _IsVideoAdAvailable check.
     /// </summary>
     void VideoAvailabilityChangedEvent(bool available)
     {
        superSonicRewardedVideoAvailability = available;
        Debug.Log("Supersonic : VideoAvailabilityChangedEvent : " + superSonicRewardedVideoAvailability);
     }
     void VideoStartEvent()
     {
         Debug.Log("Supersonic : VideoStartEvent");
     }
     void VideoEndEvent()
     {
         Debug.Log("Supersonic : VideoEndEvent");
     }
     /// <summary>
     /// The reward event, not the close event, marks the ad watched. A close without this event
     /// gives neither a reward nor a prompt.
     /// </summary>
     void RewardedVideoAdRewardedEvent(SupersonicPlacement p)
     {
        addwatched = true;
        Debug.Log("Supersonic : RewardedVideoAdRewardedEvent : ");
     }

     //================================================
     // Vungle Function

     void VungleOnAdStartedEvent()
     {
		Time.timeScale = 0f;
         vungleAdAvailable = false;
         Debug.Log("Vungle: Ad Started Event");
     }

     /// <summary>
     /// Resumes the game and rewards only a completed view. An incomplete view sets addwatched to
     /// false.
     /// </summary>
     void VungleOnAdFinishedEvent(AdFinishedEventArgs args)
     {
		Time.timeScale = 1f;
         addwatched = args.IsCompletedView;
         Debug.Log("Vungle : Ad Finished Event");
     }

     void VungleAdPlableEvent(bool adPlayable)
     {
         vungleAdAvailable = adPlayable;
         Debug.Log("Vungle: Ad Plable Event: " + adPlayable);
     }

     void VungleLogEvent(string log)
     {
         Debug.Log("Vungle: Log Event: " + log);
     }
}
