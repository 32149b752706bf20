/*
 * Boots the game's online side from the splash scene. It fetches a remote key-value configuration
 * and copies its values into static settings on the ad, lobby, debugging and storage classes. It
 * then either prompts for an update, signs the player in through Google Play Games, or fetches a
 * splash ad before loading the saved garage scene. The instance survives scene loads; if the
 * configuration request fails it marks StartedOffline, and Update polls reachability every 15
 * seconds to retry. Sign-in finishes in loginSucceed, which may verify the social id with a
 * server, switches the local profile and records lastTimeLoggedIn for the next launch.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;

using I2.Loc;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class NetworkChecker : MonoBehaviour
{
    /// <summary>
    /// Signature of the static SignInCallBack hook, which the Authenticate callback in SignIn
    /// invokes after success or failure, and which DoSignOut invokes after signing out.
    /// </summary>
    public delegate void _SignInCallBack();
    /// <summary>
    /// Shape of the verify_id.jsp JSON reply that LitJson maps by field name; an empty or null
    /// error means userID holds the id to use in place of the social id.
    /// </summary>
    public class VerifyIdReply
    {
        public string userID;
        public string error;

    }
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened checker.
	/// </summary>
	public static NetworkChecker Instance;
    public static _SignInCallBack SignInCallBack;
    /// <summary>
    /// True once the config fetch fails or a scene was loaded with no network route; while it stays
    /// true, Update retries the fetch, and only a fully applied reply clears it.
    /// </summary>
    public static bool StartedOffline;
    public static string AndroidServerVersion;
    /// <summary>
    /// Copied from the EnableOfflineHack config key; keeps its previous value when the key is
    /// absent.
    /// </summary>
    public static bool EnableOfflineHack;

	/// <summary>
	/// Once set by a fully applied reply, GetConfigVariables skips the request and goes straight to
	/// the sign-in step.
	/// </summary>
	private bool variablesFetched;
    /// <summary>
    /// Inspector flags checked in Start: testUpdate shows the update prompt and testHybridAd shows
    /// a locally built sample ad, both instead of the config fetch; testUpdate wins if both are
    /// set.
    /// </summary>
    public bool testHybridAd;
    public bool testUpdate;

	/// <summary>
	/// Replaced wholesale from the config reply's ProductConfig; GetProductConfigById searches it.
	/// </summary>
	public List<ProductConfiguration> productConfigurations = new List<ProductConfiguration>();

	/// <summary>
	/// Seconds between reachability checks in Update while StartedOffline; lastCurrentTime holds
	/// the realtime of the last check and totalSeconds counts the checks made.
	/// </summary>
	private float Interval = 15; //second
    private float totalSeconds;
    private float lastCurrentTime ;

    private string HideCarsForNewProfileIOS = string.Empty;
    private string HideCarsForOldProfileIOS = string.Empty;
    private string ProfileCreationDate = string.Empty;

   
	/// <summary>
	/// Runs before Start, so Instance is set before any config or sign-in work begins.
	/// </summary>
	private void Awake ()
	{
		Instance = this;
	}

    /// <summary>
    /// Set from ChatMessageInterval in the config; stays 5 until a reply carries that key.
    /// </summary>
    public static int ChatInterval = 5;

	/// <summary>
	/// Shared countdown in whole seconds for both GetConfigVariables and GetAd. Each wait loop
	/// takes one from it per second and nothing resets it, so once it reaches zero both methods
	/// wait for their request with no limit.
	/// </summary>
	private float timeLimit = 5;
    private void Start()
    {
        Debug.Log("Network Checker start...");
        // Cleared before the fetch so only a DebugVersion key in this session's reply can turn
        // debugging on.
        ConfigFile.underDebugging = false;

        // Activating makes Play Games the Social.Active platform that the Social.localUser calls
        // in SignIn go through; it happens only when the checker starts in the splash scene.
        if (Application.loadedLevelName.Equals("SplashScene"))
        {
            GooglePlayGames.PlayGamesPlatform.Activate();
        }

        Debug.Log("Network Checker ShowDefaultAchievementCompletionBanner finished...");

        if (testUpdate)
        {
            AskForUpdate();
           
        }
        else if (testHybridAd)
        {
            Debug.Log("SetupAdGui()");
            // Sample ad built locally to show the ad GUI without contacting the ad server.
            AdInfo ad = new AdInfo();
            ad.version = "Splash_001";
            ad.release = true;
            ad.text = "Download Now!";
            ad.url = ConfigFile.GooglePlayUrl;
            ad.serverImageUrl = "http://s4.reutersmedia.net/resources/r/?m=02&d=20140803&t=2&i=955941514&w=580&fh=&fw=&ll=&pl=&r=LYNXMPEA720DR";
            this.SetupAdGui(ad);
           
        }
        else if (CheckInternetConnection())
        {
            Debug.Log("StartCoroutine(GetConfigVariables());");
            StartCoroutine(GetConfigVariables());
        }
        else
        {
            Debug.Log("LoadScene");
          
            LoadScene();
        }

        Debug.Log("Network Checker start ended...");

        // Keeps the checker alive across Application.LoadLevel so Update keeps polling and
        // coroutines started here are not cut off by the scene change.
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        Debug.Log("NetworkChecker OnDestroy");
    }
    /// <summary>
    /// Resolves the scene to open from the Last_Garage preference, returning a special garage only
    /// when its own unlock flag is 1. Example: Last_Garage MainmenuSoccer with
    /// MainmenuSoccer_Unlocked 0 gives MainmenuGarage; with the flag at 1 it gives MainmenuSoccer.
    /// Any unrecognised name also falls back to MainmenuGarage.
    /// </summary>
    public static string sceneToLoad
    {
        get
        {
            string lastGarageId = PlayerPrefsWrapper.GetString("Last_Garage", "MainmenuGarage");

            bool b1 = false;
            b1 = PlayerPrefsWrapper.GetInt("BurjAlArab_Garage_Unlocked",0) == 1;
            if(lastGarageId.Equals("MainMenuBurjAlArab"))
            {
                if (b1)
                {
                    return "MainMenuBurjAlArab";
                    
                }
            }
            bool b2 = false;
            b2 = PlayerPrefsWrapper.GetInt("MainmenuAirplane_Unlocked", 0) == 1;
            if (lastGarageId.Equals("MainmenuAirplane"))
            {
                if (b2)
                {
                    return "MainmenuAirplane";

                }
            }

            bool b3 = false;
            b3 = PlayerPrefsWrapper.GetInt("MainmenuSoccer_Unlocked", 0) == 1;
            if (lastGarageId.Equals("MainmenuSoccer"))
            {
                if (b3)
                {
                    return "MainmenuSoccer";

                }
            }

            return "MainmenuGarage";
        }

        set
        {

            // The setter saves at once, so the choice persists even if the app exits before
            // another save.
            PlayerPrefsWrapper.SetString("Last_Garage", value);
            PlayerPrefsWrapper.Save();
        }
    }

    /// <summary>
    /// Case-insensitive substring test, so any scene name containing mainmenu counts, for example
    /// MainmenuAirplane; a null level throws.
    /// </summary>
    public static bool IsGarage(string level)
    {
        return level.ToLower().Contains("mainmenu");
        
    }

    /// <summary>
    /// Fetches and applies the remote configuration, then runs the sign-in or splash-ad step. The
    /// request is skipped once variablesFetched is set. A failed request marks StartedOffline and
    /// ends here; a reply carrying its own Error, or one that throws while being applied, is only
    /// logged, and the sign-in step still runs unless StartedOffline is already true.
    /// </summary>
    IEnumerator GetConfigVariables()
    {
        Debug.Log("GetConfigVariables");
		if(!variablesFetched)
		{
			string error = string.Empty;

			WWWForm form = new WWWForm();

			// platform always ends as android; the pc assignment is overwritten.
			string platform = "pc";
			platform = "android";

			form.AddField("bundle", GameConfig.bundleIdentifier);
			form.AddField("platform", platform);
			form.AddField("bundle_version", GameConfig.bundleVersion);
			form.AddField("version", 5);

			// Polls once per second while timeLimit lasts. Example: with timeLimit at 5 and a
			// response after 2.5 s, the loop yields three times, timeLimit ends at 2 and w.error
			// is used; a response slower than 5 s drives timeLimit to 0 and error becomes time
			// limit.
			WWW w = RequestManager.Get(ConfigFile.InformationServer + "get_config.jsp", form);

            if (timeLimit <= 0)
            {
                yield return w;
                error = w.error;
            }
            else
            {
                while (timeLimit > 0 && !w.isDone)
                {
                    timeLimit--;
                    yield return new WaitForSeconds(1);
                }

                // A loop that ends with timeLimit at 0 counts as a timeout even if the response
                // arrived during the last second.
                if (timeLimit <= 0)
                {
                    error = "time limit";
                }
                else
                {
                    error = w.error;
                }
            }

            if (string.IsNullOrEmpty(error))
            {


                try
                {

                    // Stored before the Error check, so GVariable.reply is replaced even when the
                    // reply reports an error.
                    GVariable.reply = LitJson.JsonMapper.ToObject<ConfigVariableReply>(w.text);

                    if (string.IsNullOrEmpty(GVariable.reply.Error))
                    {

                        Debug.Log("Network Checker reply : " + w.text);
                        NetworkLobby.version = GVariable.reply.MultiVersion;
				// A new list copied from ProductConfig replaces the previous one.
				this.productConfigurations = new List<ProductConfiguration>(GVariable.reply.ProductConfig);

						// Read now but compared only after every other key has been applied, so an
						// update prompt still leaves the new settings in place.
						string andVersion = GVariable.Get("AndroidVersion");

						// Each boolean key follows the same rule: a missing or empty value leaves
						// the target unchanged, true in any letter case sets it true, and any
						// other text, such as yes or 1, sets it false.
						string adEnabled = GVariable.Get ("EntryAdEnabled");
						if (!string.IsNullOrEmpty(adEnabled)) {
							AdManager.EntryAdEnabled = adEnabled.ToLower ().Equals ("true");
						}
						string bannerAdEnabled = GVariable.Get ("BannerAdEnabled");
						if (!string.IsNullOrEmpty(bannerAdEnabled)) {
							AdManager.BannerAdEnabled = bannerAdEnabled.ToLower ().Equals ("true");
						}

						string pmBannerAdEnabled = GVariable.Get ("PMBannerAdEnabled");
						if (!string.IsNullOrEmpty(pmBannerAdEnabled)) {
							AdManager.PMBannerAdEnabled = pmBannerAdEnabled.ToLower ().Equals ("true");
						}

						string enableAds =GVariable.Get ("EnableAds");
						if (!string.IsNullOrEmpty(enableAds)) {
							AdManager.IsAdsEnabled = enableAds.ToLower ().Equals ("true");
						}



						string unityAdsEnabled = GVariable.Get ("UnityAdsForAndroid");
						if (!string.IsNullOrEmpty(unityAdsEnabled)) {
							AdManager.UnityAdsEnabled = unityAdsEnabled.ToLower ().Equals ("true");

						}

						string adColonyEnabled = GVariable.Get ("AdColonyForAndroid");
						if (!string.IsNullOrEmpty(adColonyEnabled)) {
							AdManager.AdColonyAds = adColonyEnabled.ToLower ().Equals("true");
						}

						string supersonicEnabled = GVariable.Get ("SupersonicForAndroid");
						if (!string.IsNullOrEmpty(supersonicEnabled)) {
							AdManager.SupersonicAdsEnabled = supersonicEnabled.ToLower ().Equals("true");
						}

						string flurryAdsEnabled = GVariable.Get ("FlurryAdsForAndroid");
						if (!string.IsNullOrEmpty(flurryAdsEnabled)) {
							AdManager.FlurryAdsEnabled = flurryAdsEnabled.ToLower ().Equals("true");
						}

						string chartboostAdsEnabled = GVariable.Get ("ChartboostAdsForAndroid");
						if (!string.IsNullOrEmpty(chartboostAdsEnabled)) {
							AdManager.ChartboostAds = chartboostAdsEnabled.ToLower ().Equals("true");
						}

						string tapjoyAdEnabled = GVariable.Get ("TapjoyAdForAndroid");
						if (!string.IsNullOrEmpty(tapjoyAdEnabled)) {
							AdManager.TapjoyAds = tapjoyAdEnabled.ToLower ().Equals("true");
						}

						string inMobiEnabled = GVariable.Get ("InMobiAdForAndroid");
						if (!string.IsNullOrEmpty(inMobiEnabled)) {
							AdManager.InMobiAds = inMobiEnabled.ToLower ().Equals("true");
						}

						string admobEnabled = GVariable.Get ("AdmobAdForAndroid");
						if (!string.IsNullOrEmpty(admobEnabled)) {
							AdManager.AdmobAds = admobEnabled.ToLower ().Equals("true");
						}
                        
						// Only a value that parses as a float replaces MinAdDuration; TryParse
						// overwrites the initial 10 either way, so it is never used.
						string adDurationStr = GVariable.Get ("MinAdDuration");
						if (!string.IsNullOrEmpty(adDurationStr)) {
							float adDuration = 10;
							if (float.TryParse (adDurationStr, out adDuration)) {
								AdManager.MinAdDuration = adDuration;
                            }
						}
						string adAsEntryFee = GVariable.Get ("AdAsEntryFee");
						if (!string.IsNullOrEmpty(adAsEntryFee)) {
							AdManager.AdAsEntryFee = adAsEntryFee.ToLower () == "true";
                        }
						string adsForGameExit = GVariable.Get ("AdsForGameExit");
						if (!string.IsNullOrEmpty (adsForGameExit)) {
							AdManager.AdsForGameExit = adsForGameExit.ToLower () == "true";
                        }

						string antiHackValue = GVariable.Get ("EnableAntiHackSystem");
						if (!string.IsNullOrEmpty (antiHackValue)) {
							InAppRecieptManager.IsInAppVerificationEnabled = antiHackValue.ToLower () == "true";
                        }
						string everyplaySoloValue = GVariable.Get ("EnableEveryplayInSolo");
						if (!string.IsNullOrEmpty (everyplaySoloValue)) {
							EveryplayManager.EnableInSolo = everyplaySoloValue.ToLower () == "true";
						}
						string everyplayMultiValue = GVariable.Get ("EveryplayInMultiplayer");
						if (!string.IsNullOrEmpty (everyplayMultiValue)) {
							EveryplayManager.EnableInMultiplayer = everyplayMultiValue.ToLower () == "true";
                        }

						string masterServer = GVariable.Get ("EnableSwitchMasterServer");
						if (!string.IsNullOrEmpty (masterServer)) {
							NetworkLobby.EnableSwitchMasterServer = masterServer.ToLower () == "true";
                                                                                         }

						// Applied before DebugVersion, which can force GameData.Enable back to
						// true, so this order decides which key wins.
						string enableSaveHistory = GVariable.Get("EnableSaveHistory");
						if(!string.IsNullOrEmpty(enableSaveHistory))
							GameData.Enable = enableSaveHistory.ToLower() == "true";
                        
						string OfflineHack = GVariable.Get("EnableOfflineHack");
						if(!string.IsNullOrEmpty(OfflineHack))
							NetworkChecker.EnableOfflineHack = OfflineHack.ToLower() == "true";
                        
                        
						// int.Parse throws on non-numeric text; the catch below then skips every
						// later key, and variablesFetched stays false so the whole fetch runs
						// again on the next call. Debugging turns on when the server value is at
						// or below this build's code: server 120 with build code 125 gives true,
						// server 130 gives false.
						string isDebug = GVariable.Get("DebugVersion");
                        if(!string.IsNullOrEmpty(isDebug))
                        {
							int debugVersion = int.Parse(isDebug);
							ConfigFile.underDebugging = debugVersion <= GameConfig.androidBundleVersionCode;
                            if(ConfigFile.underDebugging)
                            {
                                GameData.Enable = true;
                            }
                        }

						// In debugging builds DebugHideCars replaces HideCars even when it is
						// missing, and SaveHiddenCars then treats the null as an empty list.
						string hidecars = GVariable.Get("HideCars");
                        if (ConfigFile.underDebugging)
                        {
                            hidecars = GVariable.Get("DebugHideCars");
                        }
						SaveHiddenCars(hidecars);

                        string hidebundles = GVariable.Get("HideBundles");
						EncryptedPlayerPrefs.SetString("HideBundles", hidebundles);
                        
                        // Only the words true or false, in any case, are stored and saved; other
                        // values leave the stored ShowTiger untouched and are logged.
                        string showtiger = GVariable.Get("ShowTiger");
                        if(!string.IsNullOrEmpty(showtiger))
                        {
                            if(showtiger.ToLower() == "false")
                            {
                                EncryptedPlayerPrefs.SetString("ShowTiger", "false");
                                EncryptedPlayerPrefs.Save();
                            }
                            else if(showtiger.ToLower() == "true")
                            {
                                EncryptedPlayerPrefs.SetString("ShowTiger", "true");
                                EncryptedPlayerPrefs.Save();
                            }
                            else
                            {
                                Debug.LogError("unrecognised value " + showtiger);
                            }
                        }
						// TryParse writes straight into the lobby's static field, so a value that
						// fails to parse also sets that range to 0 besides logging the error.
						string range1 = GVariable.Get("FindMatchRange1");
						if(!string.IsNullOrEmpty(range1))
						{
							if (!float.TryParse(range1, out NetworkLobby.Range1)) {
								Debug.LogError ("Can not parse find match range");
							}
						}
						string range2 = GVariable.Get("FindMatchRange2");
						if(!string.IsNullOrEmpty(range2))
						{
							if (!float.TryParse(range2, out NetworkLobby.Range2)) {
								Debug.LogError ("Can not parse find match range");
							}
						}
						string range3 = GVariable.Get("FindMatchRange3");
						if(!string.IsNullOrEmpty(range3))
						{
							if (!float.TryParse(range3, out NetworkLobby.Range3)) {
								Debug.LogError ("Can not parse find match range");
							}
						}
						// As with the ranges, an unparsable value sets the retry count to 0.
						string findMatchRetry = GVariable.Get("FindMatchRangRetryCount");
						if(!string.IsNullOrEmpty(findMatchRetry))
						{
							if (!int.TryParse(findMatchRetry, out NetworkLobby.FindMatchRangRetryCount)) {
								Debug.LogError ("Can not parse FindMatchRangRetryCount");
							}
						}

						string iOSVolume = GVariable.Get("IOSUnderReview");
						if(!string.IsNullOrEmpty(iOSVolume))
						{	
							ConfigFile.IOSUnderReview = iOSVolume.ToLower ()== "true";
                            Debug.Log("Network Checker : ConfigFile.IOSUnderReview : " + ConfigFile.IOSUnderReview);
						}

						// Int32.TryParse writes 0 into temInt on failure, so a non-numeric value
						// sets ChatInterval to 0 rather than keeping 5.
						string chatInt = GVariable.Get("ChatMessageInterval");
						if(!string.IsNullOrEmpty(chatInt))
						{
							int temInt = 5;
							Int32.TryParse(chatInt,out temInt);
							ChatInterval = temInt;
							Debug.Log("ChatInterval : " + ChatInterval);
						}
                        
                        
						// Stored as 1 or 0 through PlayerPrefs directly rather than
						// PlayerPrefsWrapper.
						string crashUploadValue = GVariable.Get("CrashUpload");
						if(!string.IsNullOrEmpty(crashUploadValue))
						{
                            bool CrashUpload = crashUploadValue.ToLower() == "true";
                            int crashStatus = CrashUpload ? 1 : 0;
                            PlayerPrefs.SetInt("CrashUpload", crashStatus);
                        }

                        // Set true on every fully applied reply; no config key controls it.
                        EveryplayManager.EnableEveryplay = true;

                        string everyplayExcludes = GVariable.Get("EveryplayExcludedDevices");
                        if(!string.IsNullOrEmpty(everyplayExcludes))
                        {
                            //everyplay excluded devices
                        }

						// Needs both a non-empty value and an integer parse; on failure only the
						// local variable is overwritten, so supplyRefillTime keeps its value.
						string supplyRefillSeconds = GVariable.Get("SupplyRefresh");
						int supplyRefillSecondsInt = 0;
						if(!string.IsNullOrEmpty(supplyRefillSeconds) && int.TryParse(supplyRefillSeconds, out supplyRefillSecondsInt))
						{
							GameSession.supplyRefillTime = supplyRefillSecondsInt;
						}

						string webLobbyValue = GVariable.Get ("UseWebRooms");
						if(!string.IsNullOrEmpty(webLobbyValue))
						{
							bool boolVariable = webLobbyValue.ToLower () == "true";
							NetworkLobby.UseWebRooms = boolVariable;
						}
                        
						// Only a value other than true has an effect: it destroys the existing
						// reachability checker's GameObject. A true value does not create one.
						string enableInternetReachabilityChecker = GVariable.Get("EnableInternetReachableChecker");
						if(!string.IsNullOrEmpty(enableInternetReachabilityChecker))
						{
							var result = enableInternetReachabilityChecker.ToLower () == "true";
							if(!result && InternetReachableChecker.instance!=null)
							{
								Destroy(InternetReachableChecker.instance.gameObject);
							}
						}
                        // Reached only when every key above applied without an exception; clearing
                        // StartedOffline stops the Update retries, and variablesFetched makes
                        // later calls skip the request.
                        StartedOffline = false;
                        variablesFetched = true;

                        // CompareVersions returns -1 when the installed version is numerically
                        // older than the server's AndroidVersion, for example "1.9" against "1.10". The update
                        // prompt then replaces the ad and sign-in flow. A missing AndroidVersion
                        // (null) compares as smaller, so no prompt is shown.
                        var vresult = CompareVersions(GameConfig.bundleVersion, andVersion);
                        if(vresult == -1)
                        {
                            AskForUpdate();
                            // Ends the coroutine so neither sign-in, the splash ad nor a scene
                            // load starts behind the update prompt.
                            yield break;
                        }
                    }
                    else
                    {
                        Debug.LogError(GVariable.reply.Error);
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
						    
            }
            else
            {                
				Debug.LogError(ConfigFile.InformationServer + "get_config.jsp :  Network Checker Error " + error);
				// Marking offline starts the 15-second retry in Update.
				NetworkChecker.StartedOffline = true;
                
                // Only on the splash scene does a failed fetch move on: it opens the current
                // UserId's profile and the saved garage directly, skipping sign-in and the ad.
                // Elsewhere the player stays in the current scene.
                if (Application.loadedLevelName.Equals("SplashScene"))
                {
                    PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
                    Application.LoadLevel(sceneToLoad);
                }
                
            }

            // Ends here after a failed request; it also ends when an earlier offline start left
            // the flag set and this reply carried an error or failed while being applied.
            if (NetworkChecker.StartedOffline)
            {
                yield break;
            }
        }

        // Sign-in happens on first launch, when defaultSignIn is 0, or when the previous session
        // ended signed in. Otherwise, on the splash screen only, the splash ad is fetched directly.
        int defaultSignIn = PlayerPrefs.GetInt("defaultSignIn", 0);
        Debug.Log("------------------default signin : " + defaultSignIn);

        int lastTimeLoggedIn = PlayerPrefs.GetInt("lastTimeLoggedIn",0);
        Debug.Log("------------------lastTimeLoggedIn : " + lastTimeLoggedIn);
        if (defaultSignIn == 0 || lastTimeLoggedIn == 1)
        {
            if (ConfigFile.IOSUnderReview)
            {
                LoadScene();
            }
            else
            {
                // Setting defaultSignIn to 1 before signing in makes the first-launch rule apply
                // once; later launches sign in automatically only if lastTimeLoggedIn is 1.
                PlayerPrefs.SetInt("defaultSignIn", 1);
                Debug.Log("------------------Signing in");
                SignIn();
            }
        }
        else if (Application.loadedLevelName.Equals("SplashScene"))
        {
            StartCoroutine(GetAd());
        }
    }

    public bool IsSignOut;

    /// <summary>
    /// Shows a connect-and-retry prompt when there is no network route; otherwise opens the
    /// must-sign-in dialog.
    /// </summary>
    public void AskSignIn()
	{
		GameObject gui = null;

		if(!CheckInternetConnection())
		{
			GuiManager.ShowConnectThenTryAgain(gameObject);
			return;
		}
		gui = GuiManager.ShowYouMustSignIn(gameObject);

		GuiManager.SetGui(gui,string.Empty);
	}

    /// <summary>
    /// With no network route shows the connect-and-retry prompt; with one, it passes a null gui to
    /// GuiManager.SetGui.
    /// </summary>
    public void SteamOffline()
    {
        GameObject gui = null;

        if (!CheckInternetConnection())
        {
            GuiManager.ShowConnectThenTryAgain(gameObject);
            return;
        }

        GuiManager.SetGui(gui, string.Empty);
    }

    /// <summary>
    /// Starts a Social sign-in. ConfigFile.UserToken is cleared first, so loginSucceed waits for a
    /// fresh token instead of reusing the last one. If the local user is already authenticated,
    /// loginSucceed starts at once and SignInCallBack is not invoked.
    /// </summary>
    public void SignIn()
	{
		ConfigFile.UserToken = string.Empty;

        Debug.Log(" SignIn start" );
        if (!Social.localUser.authenticated)
        {
            Debug.Log(" sigin try Please wait...");
            Social.localUser.Authenticate((bool success) =>
            {

				if (success) {
					// The string forms of StopCoroutine and StartCoroutine are paired so a
					// repeated sign-in restarts loginSucceed instead of running two copies.
					StopCoroutine("loginSucceed");
					StartCoroutine ("loginSucceed");
				} else {
					Debug.Log ("failed to Authenticate ");

					PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);

					// Without braces this condition covers only the next statement, so the profile
					// is selected and lastTimeLoggedIn cleared on any scene, while the ad is
					// fetched only on the splash scene.
					if( Application.loadedLevelName.Equals("SplashScene"))

					StartCoroutine(GetAd());

					// Clearing the flag makes the next launch skip automatic sign-in.
					PlayerPrefs.SetInt("lastTimeLoggedIn",0);
				}
				// Runs after both outcomes; on success loginSucceed has only been started and may
				// still be waiting for the token or the verification.
				if(SignInCallBack != null)
					SignInCallBack();
            });
        }
        else
        {
			StopCoroutine ("loginSucceed");
			StartCoroutine ("loginSucceed");
		}
	}

    /// <summary>
    /// Finishes a successful sign-in. For ids starting with g it waits for a token, then asks
    /// verify_id.jsp for the id to use, retrying until a request completes without a network error;
    /// a reply error or a parse exception keeps the social id. The chosen id becomes
    /// ConfigFile.UserId, the active profile and SocialID, and lastTimeLoggedIn is set to 1 at the
    /// end.
    /// </summary>
    private IEnumerator loginSucceed()
    {
        // On the splash scene the ad fetch starts first and runs alongside verification.
        if( Application.loadedLevelName.Equals("SplashScene"))
            StartCoroutine(GetAd());

        string id = Social.localUser.id;

        if (id.StartsWith("g"))
        {
            // Checks once per frame with no timeout.
            while (string.IsNullOrEmpty(ConfigFile.UserToken))
            {
                yield return null;
            }

            bool verified = false;
            while (!verified)
            {
                Debug.Log("verify_id CurrentUserId ==  " + id + " bundle == " + GameConfig.bundleIdentifier);
                WWWForm form = new WWWForm();

                form.AddField("token", ConfigFile.UserToken);
                form.AddField("userID", id);
                form.AddField("bundle", GameConfig.bundleIdentifier);

                string url = ConfigFile.InAppVerificationServer + "verify_id.jsp";
                WWW w = RequestManager.Get(url, form);
                yield return w;

                if (string.IsNullOrEmpty(w.error))
                {
                    // Set before parsing so any completed response, even one with an error field
                    // or malformed JSON, ends the retry loop.
                    verified = true;
                    try
                    {
                        VerifyIdReply reply = LitJson.JsonMapper.ToObject<VerifyIdReply>(w.text);
                        if (string.IsNullOrEmpty(reply.error))
                        {
                            id = reply.userID;
                            Debug.Log("changing user id to " + id);
                        }
                        else
                        {
                            Debug.LogError("verify_id error " + reply.error);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
                else
                {
                    Debug.LogError(w.error);
                    // Only network errors reach this wait, and the loop has no retry limit.
                    yield return new WaitForSeconds(2f);
                }
            }
        }

        Debug.Log("success");
        Debug.Log("Authenticated with user " + Social.localUser.userName);

        // Compared before the assignment below, so changed is true only when the signed-in id
        // differs from the previous ConfigFile.UserId.
        bool changed = ConfigFile.UserId != id;

        ConfigFile.UserId = id;

        PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
        PlayerPrefsWrapper.SetString("SocialID", ConfigFile.UserId);

        // The social name is copied into playerName unless overrideSocialName equals the current
        // social name; in that case playerName is left as it is.
        if (PlayerPrefsWrapper.GetString("overrideSocialName") != Social.localUser.userName)
        {
            PlayerPrefsWrapper.SetString("playerName", Social.localUser.userName);
        }

        // Sent without waiting; its result is never read.
        WWWForm form2 = new WWWForm();
        form2.AddField("userID", ConfigFile.UserId);
        form2.AddField("bundle", GameConfig.bundleIdentifier);
        form2.AddField("deviceModel", SystemInfo.deviceModel);
        RequestManager.Get(ConfigFile.SERVER_URL + "update_info.jsp", form2);

        // A different account outside the splash scene drops cached receipts, tells the player the
        // profile was reloaded and logs the inbox out.
        if (changed)
        {
            if (!Application.loadedLevelName.Equals("SplashScene"))
            {
                if (InAppRecieptManager.Instance != null)
                    InAppRecieptManager.Instance.reciepts = null;
                GuiManager.ShowProfileIsReloaded(gameObject);
                if (InboxManager.instance != null)
                    InboxManager.instance.OnLogout();
            }
        }
        else
        {
            Debug.Log("No change in logged in user");
        }
        // The club name falls back to the user id when playerName is unset.
        if (DriftClubManager.instance != null)
        {
            DriftClubManager.instance.ChangeName(PlayerPrefsWrapper.GetString("playerName", ConfigFile.UserId));
        }

        PlayerPrefs.SetInt("lastTimeLoggedIn",1);
    }

    /// <summary>
    /// Only shows a confirmation dialog; the sign-out work itself is in DoSignOut.
    /// </summary>
    public void SignOut()
    {
        GameObject gui = null;

        gui = GuiManager.ShowSignOutConfirmation(gameObject);

        GuiManager.SetGui(gui, string.Empty);

    }

    /// <summary>
    /// Signs out of Play Games, clears lastTimeLoggedIn so the next launch does not sign in
    /// automatically, resets the avatar to the bundled profile image and notifies SignInCallBack.
    /// ConfigFile.UserId and the selected profile are left unchanged.
    /// </summary>
    public void DoSignOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Debug.Log("Signout status : " + Social.localUser.authenticated);
        PlayerPrefs.SetInt("lastTimeLoggedIn",0);

        GoogleAvatar.image = Resources.Load("theme1/HD/Profile") as Texture2D;

        if (SignInCallBack != null)
            SignInCallBack();
    }

    /// <summary>
    /// Stores the server's hidden-car list and, in NewCars, the cars that were hidden last time but
    /// are missing from the new list. Example: stored HideCars A, B with new list B gives NewCars
    /// A. The match is a substring test on the raw new string, so an old entry A also counts as
    /// still hidden when the new list holds AB.
    /// </summary>
    private void SaveHiddenCars(string HideCars)
    {
        // A null list is saved as empty, so every previously hidden car becomes new.
        if (string.IsNullOrEmpty(HideCars))
        {
            HideCars = string.Empty;
        }

        string newCars = string.Empty;
        string oldHideCars = EncryptedPlayerPrefs.GetString("HideCars", string.Empty);

        if (!string.IsNullOrEmpty(oldHideCars))
        {
            string[] oldHideCarsArray = oldHideCars.Split(',');

            //remove space
            oldHideCarsArray = oldHideCarsArray.Select(x=>x.Trim()).ToArray();

            List<string> oldHideCarsList = new List<string>(oldHideCarsArray);
            for (int i = 0; i < oldHideCarsList.Count; i++)
            {
                if (!HideCars.Contains(oldHideCarsList[i]))
                {
                    if (string.IsNullOrEmpty(newCars))
                    {
                        newCars = oldHideCarsList[i];
                    }
                    else
                    {
                        newCars = newCars + "," + oldHideCarsList[i];
                    }
                }
            }
        }

        EncryptedPlayerPrefs.SetString("NewCars", newCars);
        EncryptedPlayerPrefs.SetString("HideCars", HideCars);
        EncryptedPlayerPrefs.Save();

        Debug.Log("Hide cars list from server : " + HideCars);
        Debug.Log("New cars : " + newCars);
    }

    /// <summary>
    /// Runs only while StartedOffline. Once realtime passes the last check by Interval, it checks
    /// reachability and, with a route, restarts GetConfigVariables and reinitialises AdManager.
    /// lastCurrentTime starts at 0, so the first check comes once realtimeSinceStartup exceeds 15
    /// s.
    /// </summary>
    void Update()
    {
        if (!StartedOffline)
        {
            return;
        }

        float time = Time.realtimeSinceStartup;

        if (time > lastCurrentTime + Interval)
        {
            // Updated before the network test so a check that finds no route also waits a full
            // interval before the next one.
            lastCurrentTime = time;
            totalSeconds += 1;

            if (CheckInternetConnection())
            {
                Debug.Log("Internet is on...");
                try
                {
                    // With a network route, each interval stops any retry still running and starts
                    // a fresh one.
                    StopCoroutine("GetConfigVariables");
                    StartCoroutine("GetConfigVariables");
                    if (AdManager.Instance != null)
                    {
                        AdManager.Instance.Init();
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }

            }
        }
    }

	/// <summary>
	/// CreateGUI(false) activates the update panel rather than the sign-in-required one.
	/// </summary>
	private void AskForUpdate()
	{
        CreateGUI(false);
	}

	/// <summary>
	/// Compares dot-separated versions part by part and returns -1, 0 or 1. Parts that are both
	/// integers compare as numbers, others as strings, and a missing part counts as 0: 1.2 against
	/// 1.2.0 gives 0, 2.0 against 1.9 gives 1. With a null argument the result is the sign of
	/// string.Compare, where null sorts first.
	/// </summary>
	private static int CompareVersions(string a, string b)
	{
		if (a == null || b == null)
			return Math.Sign(string.Compare(a, b));
		string[] pa = a.Split('.');
		string[] pb = b.Split('.');
		int count = Math.Max(pa.Length, pb.Length);
		for (int i = 0; i < count; i++)
		{
			string sa = i < pa.Length ? pa[i].Trim() : "0";
			string sb = i < pb.Length ? pb[i].Trim() : "0";
			int na, nb;
			int r;
			// Mixed parts such as 2a fall back to culture-sensitive string comparison.
			if (int.TryParse(sa, out na) && int.TryParse(sb, out nb))
				r = na.CompareTo(nb);
			else
				r = string.Compare(sa, sb);
			if (r != 0)
				return Math.Sign(r);
		}
		return 0;
	}

	/// <summary>
	/// Finds the prompt by the name CreateGUI gives it, so both must keep UpdateGUI.
	/// </summary>
	private void DestroyGUI()
	{
		GameObject temp = GameObject.Find("UpdateGUI");
		if(temp != null)
			Destroy(temp);
	}

	/// <summary>
	/// Instantiates the UpdateGUI prefab from Resources and enables exactly one child:
	/// SigninRequired when sigin is true, CheckUpdateGUI otherwise. Nothing happens if the prefab
	/// is missing.
	/// </summary>
	private void CreateGUI(bool sigin)
	{
		GameObject temp  = Resources.Load("UpdateGUI") as GameObject;
		if(temp != null)
		{
			GameObject item = Instantiate(temp) as GameObject;
			item.name = "UpdateGUI";
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = new Vector3(temp.transform.localScale.x, temp.transform.localScale.y, temp.transform.localScale.z);
			utiles.findChildByName(item,"CheckUpdateGUI",false).SetActive(!sigin);
			utiles.findChildByName(item,"SigninRequired",false).SetActive(sigin);
		}
	}

    public void LoadScene()
    {
        StartCoroutine(_LoadScene());

    }

	/// <summary>
	/// Checked at load time: with no route it marks StartedOffline, which starts the Update
	/// retries, and opens the current UserId's profile before loading the garage.
	/// </summary>
	IEnumerator _LoadScene()
	{
		if(!CheckInternetConnection())
		{
			StartedOffline = true;
            PlayerPrefsWrapper.SelectProfile(ConfigFile.UserId);
		}
		Application.LoadLevel(sceneToLoad);
        yield break;
	}

    /// <summary>
    /// Requests a splash ad for the current language. A released ad without error is shown through
    /// SetupAdGui, and this method does not load the scene on that path; any error, timeout,
    /// unreleased ad or parse exception loads the garage scene instead. It shares the timeLimit
    /// countdown with GetConfigVariables, so time spent there shortens this wait.
    /// </summary>
    IEnumerator GetAd()
    {
        // Skips the ad request entirely when the config set IOSUnderReview.
        if (ConfigFile.IOSUnderReview)
        {
            LoadScene();
            yield break;
        }

        string platform = "pc";
        platform = "android";

        WWWForm form = new WWWForm();
        form.AddField("name", platform);
        form.AddField("version", 3);
        string language = Translations.GetReadableName(Translations.CurrentLanguage);
        Debug.Log("GetSplash for " + language);
        form.AddField("language", language);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        string error = string.Empty;

        WWW w = RequestManager.Get(ConfigFile.Ad_URL, form);

        if (timeLimit <= 0)
        {
            yield return w;
            error = w.error;
        }
        else
        {
            while (timeLimit > 0 && !w.isDone)
            {
                timeLimit--;
                yield return new WaitForSeconds(1);
            }


            if (timeLimit <= 0)
            {
                error = "time limit";
            }
            else
            {
                error = w.error;
            }
        }

        if (string.IsNullOrEmpty(error))
        {
            try
            {
                AdInfo ad = LitJson.JsonMapper.ToObject<AdInfo>(w.text);
                if (string.IsNullOrEmpty(ad.error) && ad.release)
                {
                    this.SetupAdGui(ad);
                }
                else
                {
                    LoadScene();
                    Debug.LogError(ad.error);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                LoadScene();
            }
        }
        else
        {

            LoadScene();
            Debug.LogError("GetAd error : " + error);
        }
    }

    /// <summary>
    /// Builds the Ad prefab from Resources and passes the ad data to the AdSplash component on its
    /// AdGui child; a missing prefab is silently ignored.
    /// </summary>
    private void SetupAdGui( AdInfo adInfo)
    {
        if (adInfo == null)
            throw new ArgumentNullException("adInfo");


        GameObject temp = Resources.Load("Ad") as GameObject;

		if(temp != null)
		{
			GameObject item = Instantiate(temp) as GameObject;
			item.name = "Ad";
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = new Vector3(temp.transform.localScale.x, temp.transform.localScale.y, temp.transform.localScale.z);

            AdSplash ad = utiles.findChildByName<AdSplash>(item, "AdGui", false);
            ad.Setup(adInfo);
		}
	}
    
    /// <summary>
    /// For one specific bundle, ids that do not contain DWS_ anywhere get it as a prefix, so
    /// callers can pass either form. Find returns null when no entry matches; a null or empty list
    /// is logged and also gives null.
    /// </summary>
    public ProductConfiguration GetProductConfigById(string id)
    {
        string productID = id;

        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            if (!productID.Contains("DWS_"))
            {
                productID = "DWS_" + id;
            }
        }

        if (this.productConfigurations != null && this.productConfigurations.Count > 0)
        {
            return this.productConfigurations.Find(x => x.id.Equals(productID));
        }
        else
        {
            Debug.LogError("GetProductConfigById + id - " +productID +" is not found bcz productConfiguration value is null"); 
            return null;
        }
    }
    
    /// <summary>
    /// Only Unity's reachability flag is checked: true means a carrier or local network route
    /// exists, not that a server answered.
    /// </summary>
    public static bool CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
            Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)

        {
            return true;
        }
        return false;


    }

}
