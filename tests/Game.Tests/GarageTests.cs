using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static GarageScene;

// J11-J18: driver and car look, ad and share unlocks, rewards, achievements, tutorial, garage scenes, photo mode.
public class GarageTests : GameTest
{
    // Game statics (GameData profiles, singletons) survive between tests: every test signs in as its own player.
    readonly string User = "g" + Guid.NewGuid().ToString("N").Substring(0, 10);

    // Boots the game as the player starts it (J01) into the garage, the server holding these product configurations.
    void BootToGarage(params (string id, int maxAdCount, int maxShareCount)[] products)
    {
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = User;
        var list = new JsonArray();
        foreach (var p in products)
            list.Add(new JsonObject { ["id"] = p.id, ["maxAdCount"] = p.maxAdCount, ["maxShareCount"] = p.maxShareCount });
        Server.Settings["Config"]["ProductConfig"] = list;
        Host.Start();
        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage" && ConfigFile.UserId == User));
        GameData.Enable = true;
    }

    static string Locked(string carName) => PlayerPrefsWrapper.GetString(carName + "_locked_status", "true");

    class AdGarage
    {
        public AdManager ads;
        public ToggleUnlockButton toggle;
        public WatchCarAds watch;
        public GameObject lockSign, watchButton;
        public CarInformations car;
    }

    // The garage's ad objects: AdManager, the buy/unlock toggle, the "watch ads for this car" button, the selected car.
    AdGarage BuildAdGarage(string carId, string carName)
    {
        var g = new AdGarage();
        g.ads = Add<AdManager>("AdManager");
        Assert.True(RunUntil(() => g.ads.adList != null && AdManager.isVideoAdAvailable()));
        Add<InstantiateCars>("InstantiateCars");

        var toggleGo = Go("BuyCar", null, false);
        g.lockSign = Go("LockSign", toggleGo);
        g.toggle = toggleGo.AddComponent<ToggleUnlockButton>();
        g.toggle.showIfLocked = new[] { g.lockSign };
        g.toggle.showIfUnlocked = new GameObject[0];
        toggleGo.SetActive(true);

        var watchGo = Go("WatchCarAds", null, false);
        var panel = Go("AdPanel", watchGo);
        g.watchButton = Go("WatchButton", panel);
        g.watchButton.AddComponent<SphereCollider>();
        var click = g.watchButton.AddComponent<UIButtonMessage>();
        click.target = watchGo;
        click.functionName = "onWatchClick";
        Add<UITextureDynamic>("icon", g.watchButton);
        g.watch = watchGo.AddComponent<WatchCarAds>();
        g.watch.button = g.watchButton;
        g.watch.buttonLabel = Add<UILabel>("Count", g.watchButton);
        g.watch.descriptionLabel = Add<UILabel>("Description", panel);
        g.watch.adsNotLabel = Add<UILabel>("NoAds", panel);
        g.watch.progressBar = Add<progressBarGUI>("Progress", g.watchButton);
        watchGo.SetActive(true);

        g.car = Car(carId, carName);
        PlayerLoop.Frame();
        // The cars grid forwards the selected car to the toggle.
        g.toggle.gameObject.SendMessage("OnSelectItem", g.car.gameObject);
        return g;
    }

    static bool MessageShown(string name) => UnityEngine.Object.FindObjectsOfType<Message>().Any(m => m.name == name);

    static int Watched(string carId) => GameData.Current.ad_video_watched_cars.TryGetValue(carId, out int n) ? n : 0;

    [Fact]
    public void J12_WatchCarAds_VideoAdsCountUpAndUnlockCarAtMaxAdCount()
    {
        BootToGarage(("car_gtr", 200, 0));
        var g = BuildAdGarage("car_gtr", "GTR");
        CameraRig();
        int shown = Advertisement.Shown.Count;
        Assert.True(g.watchButton.activeSelf);
        Assert.Equal("0/200", g.watch.buttonLabel.text);
        Assert.True(g.lockSign.activeSelf);

        g.watchButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => Watched("car_gtr") == 100));
        Assert.Equal("true", Locked("GTR"));
        Assert.NotNull(GameObject.Find("AdsPlaylist (UI)"));

        // The playlist counts down and plays the next ad, which reaches maxAdCount.
        Assert.True(RunUntil(() => Watched("car_gtr") == 200));
        Assert.Equal(2, Advertisement.Shown.Count - shown);
        Assert.Equal("false", Locked("GTR"));
        Assert.False(g.lockSign.activeSelf);
    }

    [Fact]
    public void AdRewards_InterstitialClosedBeforeMinAdDurationDoesNotCount_FreeNosAdGivesOneNos()
    {
        Server.Settings["AdPriority"] = new JsonArray("AdMob");
        BootToGarage(("car_gtr", 200, 0));
        var g = BuildAdGarage("car_gtr", "GTR");
        CameraRig();
        Assert.Equal(10f, AdManager.MinAdDuration);
        int nos = PlayerPrefsWrapper.GetInt("NOS");

        // The car's ad comes from AdMob, whose interstitial is closed at once: a skip, not a view.
        Assert.True(g.watchButton.activeSelf);
        int shown = GoogleMobileAds.Api.InterstitialAd.Shown.Count;
        g.watchButton.SendMessage("OnClick");
        Assert.Equal(shown + 1, GoogleMobileAds.Api.InterstitialAd.Shown.Count);
        Assert.True(RunUntil(() => MessageShown("Messages/DontSkipVideoAd")));
        PlayerLoop.Run(1);
        Assert.Equal(0, Watched("car_gtr"));
        Assert.Equal("true", Locked("GTR"));

        // "Watch a video, get a NOS" (Unity Ads, played to the end) then gives a NOS, not the car's view.
        var nosGo = Go("FreeNos", null, false);
        var content = Go("Content", nosGo);
        nosGo.AddComponent<SphereCollider>();
        nosGo.AddComponent<LoadAd>().content = content;
        nosGo.SetActive(true);
        Assert.True(content.activeSelf);
        nosGo.SendMessage("OnClick");
        Assert.True(RunUntil(() => MessageShown("Messages/YouGotNosFromVideoAd")));
        PlayerLoop.Run(1);
        Assert.Equal(nos + 1, PlayerPrefsWrapper.GetInt("NOS"));
        Assert.Equal(0, Watched("car_gtr"));
    }

    // A social-reward button as the garage's achievements panel holds it.
    static GameObject RewardButton<T>(string key, Action<T> setup = null) where T : MonoBehaviour
    {
        var go = Go(key, null, false);
        go.AddComponent<SphereCollider>();
        Add<UISlider>("Slider", go);
        Add<UILabelDynamic>("cashLabel", go);
        Add<UILabelDynamic>("starLabel", go);
        var b = go.AddComponent<T>();
        setup?.Invoke(b);
        go.SetActive(true);
        PlayerLoop.Frame();
        return go;
    }

    [Fact]
    public void J15_ButtonTimer_GrantsRewardAndRefusesSecondClaimInsideCooldown()
    {
        var go = RewardButton<ButtonTimer>("share_game", b => b.achievementKey = "share_game");
        Assert.Equal("500", go.transform.FindChild("cashLabel").GetComponent<UILabelDynamic>().TextKey);

        go.SendMessage("OnClick");
        Assert.Equal(500, PlayerPrefsWrapper.GetInt("Money"));
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("Star"));
        Assert.Equal(200, PlayerPrefsWrapper.GetInt("TotalXP"));

        PlayerLoop.Run(1);
        go.SendMessage("OnClick");
        Assert.Equal(500, PlayerPrefsWrapper.GetInt("Money"));
        Assert.InRange(go.GetComponentInChildren<UISlider>().sliderValue, 0f, 0.5f);

        // The button is left and opened again once the last claim is 61 s old: claimable again.
        go.SetActive(false);
        Assert.NotEqual(string.Empty, PlayerPrefsWrapper.GetString("share_game_DateTime", string.Empty));
        PlayerPrefsWrapper.SetString("share_game_DateTime", DateTime.Now.AddSeconds(-61).ToString());
        go.SetActive(true);
        Assert.Equal(1f, go.GetComponentInChildren<UISlider>().sliderValue);
        go.SendMessage("OnClick");
        Assert.Equal(1000, PlayerPrefsWrapper.GetInt("Money"));
    }

    [Fact]
    public void Achievements_SocialRewardOncePerProfile_GameAchievementReportedWhenSignedIn()
    {
        var like = RewardButton<ButtonAchievement>("facebook_like", b => b.achievementKey = "facebook_like");
        like.SendMessage("OnClick");
        like.SendMessage("OnClick");
        Assert.Equal(1000, PlayerPrefsWrapper.GetInt("Money"));
        Assert.Equal(500, PlayerPrefsWrapper.GetInt("TotalXP"));
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("facebook_like"));

        // A game achievement (a video recorded with the record button) reaches the signed-in player's Play Games achievements.
        BootToGarage();
        var record = Go("RecordButton");
        record.AddComponent<SphereCollider>();
        record.AddComponent<EveryplayManager>();
        record.SendMessage("OnClick");
        record.SendMessage("OnClick");
        Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.achievements["YOUR_ACHIEVEMENT_ID_RECORD_VIDEO"]);
    }

    // The garage driver (racing set) with its suit combinations, a suit button wired to it and the cars grid.
    DriverCustomizer Driver(out GameObject suitButton)
    {
        var go = Go("Driver", null, false);
        var driver1 = Go("Racer", go);
        driver1.AddComponent<Animation>();
        var helmetMount = Go("HelmetMount", driver1);
        var body = Go("Body", driver1);
        body.AddComponent<SkinnedMeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        var driver2 = Go("Soccer", go);
        var c = go.AddComponent<DriverCustomizer>();
        c.driver1 = driver1.transform; c.helmet = helmetMount.transform; c.body = body.transform;
        c.driver2 = driver2.transform; c.helmet2 = Go("Helmet2", driver2).transform; c.body2 = Go("Body2", driver2).transform;
        c.colorCombinations = new[]
        {
            new DriverCustomizer.Combination { name = "Red", body_texture = "Body/racerDiff1" },
            new DriverCustomizer.Combination { name = "Blue", body_texture = "Body/racerBlue" },
            new DriverCustomizer.Combination { name = "Green", body_texture = "Body/racerGreen" },
        };
        c.colorCombinations2 = new DriverCustomizer.Combination[0];
        go.SetActive(true);
        suitButton = Go("SuitButton");
        suitButton.AddComponent<SphereCollider>();
        var msg = suitButton.AddComponent<UIButtonMessage>();
        msg.target = go;
        msg.functionName = "Change";
        return c;
    }

    static UIGridSelected Grid(string name, params GameObject[] forwardTo)
    {
        var grid = Add<UIGridSelected>(name, Go(name + "Panel"));
        grid.forwardOnSelect = forwardTo;
        return grid;
    }

    [Fact]
    public void J11_DriverAndCarLook_SuitCombosSmokeEffectFlagSaved()
    {
        PlayerPrefsWrapper.SetString("driver_helmet_texture", "helmet_gold");
        PlayerPrefsWrapper.SetString("helmet_gold_locked_status", "true");
        var driver = Driver(out GameObject suit);
        PlayerLoop.Frame();
        // A locked helmet is taken off for the standard one.
        Assert.Equal("standardhelmet", PlayerPrefsWrapper.GetString("driver_helmet_texture"));
        Assert.Equal("standardhelmet", driver.helmet.GetChild(0).name);

        suit.SendMessage("OnClick");
        Assert.Equal("Body/racerBlue", DriverCustomizer.DriverBodyTexture);
        suit.SendMessage("OnClick");
        suit.SendMessage("OnClick");
        Assert.Equal("Body/racerDiff1", DriverCustomizer.DriverBodyTexture);
        Assert.Equal(0, PlayerPrefsWrapper.GetInt("driver_color_combo"));
        Assert.EndsWith("racerDiff1", driver.body.GetComponent<SkinnedMeshRenderer>().renderer.material.mainTexture.name);

        // Smoke colour: the tile picked in the smoke grid tints the garage tyres.
        var tyres = new[] { "smoke_tyre1", "smoke_tyre2" }.Select(n =>
        {
            var r = Go(n).AddComponent<MeshRenderer>();
            r.materials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
            return r;
        }).ToArray();
        Add<BuySmoke>("BuySmoke");
        var smokeGrid = Grid("SmokeGrid");
        var red = Go("Red", smokeGrid.gameObject, false);
        red.AddComponent<progressBarGUI>().colors = new[] { Color.red, Color.red, Color.yellow, Color.yellow, Color.blue };
        red.AddComponent<ColorButton>();
        red.SetActive(true);
        // Effect and flag grids.
        Add<BuyEffect>("BuyEffect");
        var effectGrid = Grid("EffectGrid");
        var fire = Go("Fire", effectGrid.gameObject);
        fire.AddComponent<progressBarGUI>();
        fire.AddComponent<EffectButton>().effect = "FireEffect";
        var flagSetter = Add<telvabex_flagSetter>("FlagSetter");
        var flagGrid = Grid("FlagGrid", flagSetter.gameObject);
        var uae = Go("UAE", flagGrid.gameObject);
        uae.AddComponent<flagInformation>().fileName = "flags/ae";
        PlayerLoop.Frame();

        smokeGrid.ForceSelected(red);
        effectGrid.ForceSelected(fire);
        flagGrid.ForceSelected(uae);
        Assert.Equal(Color.red, tyres[1].materials[1].color);
        Assert.Equal(Color.blue, tyres[0].materials[3].color);
        Assert.False(string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString("SmokeColor", string.Empty)));
        Assert.Equal("FireEffect", EncryptedPlayerPrefs.GetString("EffectPrefab", string.Empty));
        Assert.Equal("flags/ae", PlayerPrefsWrapper.GetString("driver_flag_texture"));
    }

    [Fact]
    public void DriverSuit_NotChangedWhileSelectedCarIsLocked()
    {
        var driver = Driver(out GameObject suit);
        var carsGrid = Grid("CarsGrid");
        var car = Car("car_gtr", "GTR");
        car.transform.parent = carsGrid.transform;
        var next = Add<scrollerNextButton>("NextCar");
        next.grid = carsGrid;
        PlayerLoop.Frame();
        carsGrid.Selected = car.gameObject;

        suit.SendMessage("OnClick");
        Assert.Equal("Body/racerDiff1", DriverCustomizer.DriverBodyTexture);
        PlayerPrefsWrapper.SetString("GTR_locked_status", "false");
        suit.SendMessage("OnClick");
        Assert.Equal("Body/racerBlue", DriverCustomizer.DriverBodyTexture);
    }

    [Fact]
    public void J18_GaragePhotoMode_OpensWithFiltersAndZoomThenCloses()
    {
        var rig = CameraRig();
        var cam = rig.GetComponentInChildren<Camera>().gameObject;
        cam.AddComponent<DrawFocuseArea>();
        var effects = cam.AddComponent<EffectsManager>();
        effects.fects = Enumerable.Range(0, 10).Select(i => (MonoBehaviour)Add<DepthOfFieldScatter>("Filter" + i, cam)).ToArray();
        cam.transform.localPosition = new Vector3(0, 1, -10);
        var hud = Go("GarageHud");
        var director = Go("DirectorButton").AddComponent<ClickedOnDirector>();
        director.disableGui = new[] { hud };
        director.enableGui = new[] { hud };
        PlayerLoop.Frame();

        director.gameObject.SendMessage("OnClick");
        Assert.NotNull(DirectorGarage.instance);
        Assert.False(hud.activeSelf);
        var view = DirectorGarage.instance.gameObject;
        view.transform.Find("Effects/Focus").gameObject.SendMessage("OnClick");
        Assert.True(effects.fects[3].enabled);
        Assert.True(view.transform.Find("Effects/Focus/icon_d").gameObject.activeSelf);
        view.transform.Find("ZoomIn").gameObject.SendMessage("OnClick");
        Assert.Equal(-7.5f, cam.transform.localPosition.z, 3);

        director.gameObject.SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.True(DirectorGarage.instance == null);
        Assert.True(hud.activeSelf);
        Assert.False(effects.fects[3].enabled);
        Assert.Equal(-10f, cam.transform.localPosition.z, 3);
    }

    [Fact]
    public void J17_Garages_LockedGarageCyclesItsCarsBoughtGarageLoads()
    {
        ConfigFile.UserId = User;
        Go("InAppRecieptManager").AddComponent<InAppRecieptManager>();
        var toggle = Add<ToggleUnlockButton>("BuyCar");
        var carsGrid = Grid("CarsGrid", toggle.gameObject);
        carsGrid.nodesParent = carsGrid.gameObject;
        var cruiser = Car("landcruiser", "LandCruiser", carsGrid.gameObject);
        var patrol = Car("patrol", "Patrol", carsGrid.gameObject);
        var checkerGo = Go("RewardsChecker", null, false);
        var checker = checkerGo.AddComponent<RewardsChecker>();
        checker.carsGrid = carsGrid;
        checker.checkRewardsButton = Go("CheckRewards");
        checkerGo.SetActive(true);
        Add<GarageIcon>("GarageIcon").SendMessage("OnClick");
        PlayerLoop.Frame();
        var burj = GameObject.Find("Garages").transform.Find("BurjAlArab").gameObject;
        var buy = burj.transform.Find("Buy").gameObject;
        Assert.True(buy.activeSelf);

        // Locked garage: each click shows the next of its cars.
        burj.SendMessage("OnClick");
        Assert.Same(cruiser.gameObject, carsGrid.Selected);
        burj.SendMessage("OnClick");
        Assert.Same(patrol.gameObject, carsGrid.Selected);
        burj.SendMessage("OnClick");
        Assert.Same(cruiser.gameObject, carsGrid.Selected);
        Assert.Empty(Application.loadedLevels);

        // Buying it buys its next car; once the server verifies the purchase the garage is unlocked.
        Server.WithState(st => Server.GetPlayer(User).Receipts.Add(new GameServer.Receipt { ProductID = "patrol", Status = (int)VerificationStatus.Verified }));
        Prime31.GoogleIAB.TestMarkPaid("patrol");
        buy.SendMessage("OnClick");
        Assert.True(RunUntil(() => !buy.activeSelf));
        Assert.Equal(1, PlayerPrefsWrapper.GetInt("BurjAlArab_Garage_Unlocked"));

        // Unlocked garage: the click makes it the garage to start in and loads it.
        burj.SendMessage("OnClick");
        Assert.Equal("MainMenuBurjAlArab", NetworkChecker.sceneToLoad);
        Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenuBurjAlArab"));
    }

    [Fact]
    public void J13_ShareCar_ShowsShareCountAndSharesInvitationLink()
    {
        BootToGarage(("car_m3", 0, 5));
        var toggleGo = Go("BuyCar", null, false);
        var toggle = toggleGo.AddComponent<ToggleUnlockButton>();
        toggleGo.SetActive(true);
        var shareGo = Go("ShareCar", null, false);
        var button = Go("ShareButton", Go("SharePanel", shareGo));
        button.AddComponent<SphereCollider>();
        var click = button.AddComponent<UIButtonMessage>();
        click.target = shareGo;
        click.functionName = "onShareClick";
        var share = shareGo.AddComponent<ShareCar>();
        share.button = button;
        share.buttonLabel = Add<UILabel>("Count", button);
        share.descriptionLabel = Add<UILabel>("Description", button);
        share.adsNotLabel = Add<UILabel>("NoAds", button);
        share.progressBar = Add<progressBarGUI>("Progress", button);
        shareGo.SetActive(true);
        var car = Car("car_m3", "M3");
        PlayerLoop.Frame();
        toggleGo.SendMessage("OnSelectItem", car.gameObject);
        Assert.True(button.activeSelf);
        Assert.Equal("0/5", share.buttonLabel.text);

        int written = GameData.Current.TotalActionsWritten;
        int sheets = NPBinding.Sharing.Shown.Count;
        button.SendMessage("OnClick");
        Assert.Equal(sheets + 1, NPBinding.Sharing.Shown.Count);
        string code = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(User + ";car_m3;" + GameConfig.bundleIdentifier));
        Assert.EndsWith("?data=" + code, NPBinding.Sharing.Shown.Last().URL);
        Assert.True(RunUntil(() => GameData.Current.TotalActionsWritten > written));
    }
}
