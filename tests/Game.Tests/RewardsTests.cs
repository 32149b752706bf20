using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GarageScene;
using ZenbelixCore;

// J14 rewards (RewardsChecker, RewardClaimGui, DailyXPReward, GetMonthlyReturnCars) and J16 garage tutorial and shutter.
public class RewardsTests : GameTest
{
    // Game statics (GameData profiles, singletons) survive between tests: every test signs in as its own player.
    readonly string User = "r" + Guid.NewGuid().ToString("N").Substring(0, 10);

    // Boots the game as the player starts it (J01) into the garage.
    void BootToGarage()
    {
        PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = User;
        Host.Start();
        Assert.True(RunUntil(() => Application.loadedLevelName == "MainmenuGarage" && ConfigFile.UserId == User));
    }

    // The garage cars grid holding these cars (id, name).
    static UIGridSelected CarsGrid(params (string id, string name)[] cars)
    {
        var grid = Add<UIGridSelected>("CarsGrid", Go("CarsPanel"));
        grid.nodesParent = grid.gameObject;
        foreach (var (id, name) in cars) Car(id, name, grid.gameObject);
        return grid;
    }

    // The garage's rewards checker as the scene holds it: cars grid, buy toggle, "check my rewards" button.
    RewardsChecker RewardsGarage(params (string id, string name)[] cars)
    {
        var grid = CarsGrid(cars);
        CameraRig();
        var toggleGo = Go("BuyCar", null, false);
        var toggle = toggleGo.AddComponent<ToggleUnlockButton>();
        toggle.showIfLocked = new GameObject[0];
        toggle.showIfUnlocked = new GameObject[0];
        toggleGo.SetActive(true);
        var go = Go("RewardsChecker", null, false);
        var checker = go.AddComponent<RewardsChecker>();
        checker.carsGrid = grid;
        checker.unlockToggleButton = toggle;
        checker.checkRewardsButton = Go("CheckRewards");
        go.SetActive(true);
        return checker;
    }

    void GiveRewards(params GameServer.WinReward[] rewards)
    {
        var p = Server.GetPlayer(User);
        Server.WithState(_ => p.WinRewards.AddRange(rewards));
    }

    static GameServer.WinReward Reward(int id, string type, params string[] products) =>
        new GameServer.WinReward { ID = id, Type = type, Message = type + " prize", Rewards = products.ToList() };

    static RewardClaimGui ClaimScreen()
    {
        PlayerLoop.Frame();
        return UnityEngine.Object.FindObjectsOfType<RewardClaimGui>().SingleOrDefault();
    }

    static GameObject MessageShown(string name) => UnityEngine.Object.FindObjectsOfType<Message>().FirstOrDefault(m => m.name == "Messages/" + name)?.gameObject;

    static GameObject Confirmation() => MessageShown("ClaimItemConfirmation");

    static string[] Shown(RewardClaimGui gui) => gui.cars.Where(c => c.gameObject.activeSelf).Select(c => c.CarId).ToArray();

    static void Press(GameObject message, string button) => message.transform.Find(button).gameObject.SendMessage("OnPress", true);

    [Fact]
    public void J14_Rewards_PrizesClaimedAndCreditedOwnedPrizeCarDropped()
    {
        BootToGarage();
        var p = Server.GetPlayer(User);
        Server.WithState(_ => { p.DailyXp.RewardDays = 6; p.DailyXp.ConsecutiveDays = 3; });
        GiveRewards(Reward(11, "Score", "car_gtr", "car_m3"), Reward(12, "ClubOwn", "nos_5"), Reward(13, "ClubMemberXP", "nos_3"));
        PlayerPrefsWrapper.SetString("GTR_locked_status", "false");
        int nos = PlayerPrefsWrapper.GetInt("Nos");
        var checker = RewardsGarage(("car_gtr", "GTR"), ("car_m3", "M3"));

        Assert.True(RunUntil(() => ClaimScreen() != null));
        Assert.Equal(6, PlayerPrefsWrapper.GetInt("RewardDays"));
        Assert.Equal(3, PlayerPrefsWrapper.GetInt("ConsecutiveDays"));
        var gui = ClaimScreen();
        Assert.Equal("Score prize", gui.CompetitionMessage.text);
        // The GTR is already owned: only the M3 is offered.
        Assert.Equal(new[] { "car_m3" }, Shown(gui));

        gui.cars[0].gameObject.SendMessage("OnClick");
        Assert.Equal("M3", Confirmation().transform.Find("Item").GetComponent<UILabel>().text);
        Press(Confirmation(), "Yes");
        Assert.True(RunUntil(() => Server.RequestsTo("claim_reward.jsp").Count == 1 && ClaimScreen() != gui && ClaimScreen() != null));
        var first = Server.RequestsTo("claim_reward.jsp")[0];
        Assert.Equal("[11]", first.Field("competitionIDs"));
        Assert.Equal("[\"car_m3\"]", first.Field("products"));

        // The two club NOS prizes come as one: 5 + 3.
        gui = ClaimScreen();
        Assert.Equal(new[] { "nos_5" }, Shown(gui));
        Assert.EndsWith("club_reward", gui.CompetitionImage.material.mainTexture.name);
        gui.cars[0].gameObject.SendMessage("OnClick");
        Assert.Equal("nos 8", Confirmation().transform.Find("Item").GetComponent<UILabel>().text);
        Press(Confirmation(), "Yes");
        Assert.True(RunUntil(() => PlayerPrefsWrapper.GetInt("Nos") == nos + 8));
        Assert.Equal("[12,13]", Server.RequestsTo("claim_reward.jsp")[1].Field("competitionIDs"));
        Assert.Null(ClaimScreen());
        Assert.False(checker.checkRewardsButton.activeSelf);
        Assert.Empty(Server.WithState(_ => p.WinRewards.ToList()));
    }

    [Fact]
    public void Rewards_RefusedClaimCreditsNothing_DoubleTapGuarded_ServerDownReported()
    {
        BootToGarage();
        GiveRewards(Reward(21, "AdWatch", "nos_4"));
        int nos = PlayerPrefsWrapper.GetInt("Nos");
        var checker = RewardsGarage(("car_m3", "M3"));
        Assert.True(RunUntil(() => ClaimScreen() != null));
        var gui = ClaimScreen();
        Assert.Equal(new[] { "nos_4" }, Shown(gui));

        // A second tap while the confirmation is open opens no second one; "No" closes it and frees the button.
        gui.cars[0].gameObject.SendMessage("OnClick");
        var confirm = Confirmation();
        gui.cars[0].gameObject.SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Message>().Where(m => m.name == "Messages/ClaimItemConfirmation"));
        Press(confirm, "No");
        PlayerLoop.Frame();
        Assert.Null(Confirmation());

        // The server no longer holds the prize: the claim is refused and nothing is credited.
        var p = Server.GetPlayer(User);
        Server.WithState(_ => p.WinRewards.Clear());
        gui.cars[0].gameObject.SendMessage("OnClick");
        Assert.Equal("nos 4", Confirmation().transform.Find("Item").GetComponent<UILabel>().text);
        Press(Confirmation(), "Yes");
        Assert.True(RunUntil(() => MessageShown("ClaimFailed") != null));
        Assert.Equal(nos, PlayerPrefsWrapper.GetInt("Nos"));
        Assert.Same(gui, ClaimScreen());

        // Asked with the server down: the player is told.
        Server.Stop();
        checker.gameObject.SendMessage("CheckMyRewards");
        Assert.True(RunUntil(() => MessageShown("FailedToGetRewards") != null, 20));
    }

    [Fact]
    public void Rewards_DailyXpPopupShownForPositiveXp_MonthlyReturnCarsFillSlots()
    {
        BootToGarage();
        var p = Server.GetPlayer(User);
        Server.WithState(_ =>
        {
            p.DailyXp = new GameServer.DailyXp { RewardXP = 150, RewardDays = 4, ConsecutiveDays = 2, Text = "DailyBonus", Image = "daily_xp" };
            p.DailyRewards.AddRange(new[] { "DWS_car_m3", "nos_99" });
        });
        var checker = RewardsGarage(("car_gtr", "GTR"), ("car_m3", "M3"));

        // The daily XP popup: hidden until the server answers a positive reward.
        var popupGo = Go("DailyXPReward", null, false);
        var camera = Go("Camera", popupGo);
        var background = Add<UITextureDynamic>("background", popupGo);
        var popup = popupGo.AddComponent<DailyXPReward>();
        popup.Label = Add<UILabelDynamic>("Text", camera);
        popupGo.SetActive(true);
        Assert.False(camera.activeSelf);
        Assert.True(RunUntil(() => camera.activeSelf));
        Assert.Equal("daily_xp", background.File);
        Assert.Equal("DailyBonus", popup.Label.TextKey);
        Assert.Equal(4, PlayerPrefsWrapper.GetInt("RewardDays"));
        popupGo.SendMessage("Close");
        Assert.False(camera.activeSelf);

        // The returning-player cars the garage's reward meter opens: its car slots show the server's reward cars, the rest hidden.
        var meterGo = Go("RewardMeter", null, false);
        var meter = meterGo.AddComponent<RewardMeter>();
        meter.pbLabel_MonthlyReturn = Add<UILabelDynamic>("Days", meterGo);
        meter.pbGui_MonthlyReturn = Add<progressBarGUI>("Bar", meterGo);
        meterGo.SetActive(true);
        meterGo.SendMessage("OnClick");
        var monthly = UnityEngine.Object.FindObjectOfType<GetMonthlyReturnCars>();
        Assert.All(monthly.cars, c => Assert.False(c.gameObject.activeSelf));
        Assert.True(RunUntil(() => monthly.cars[0].gameObject.activeSelf));
        Assert.Equal("car_m3", monthly.cars[0].CarId);
        Assert.Equal(monthly.grayColor, monthly.cars[0].icon.TextureColor);
        Assert.Equal("NOS_Win", monthly.cars[1].icon.File);
        Assert.True(monthly.cars[1].gameObject.activeSelf);
        Assert.False(monthly.cars[2].gameObject.activeSelf);
        Assert.Same(checker.carsGrid, monthly.cars[0].grid);
    }

    class Shutter
    {
        public GameObject root, handle;
        public ShutterClass door;
    }

    // The garage shutter: its door animation, the drag handle left of the screen, sparks, the shutter's 2D camera.
    static Shutter BuildShutter()
    {
        var s = new Shutter();
        s.root = Go("Shutter", null, false);
        var cam = s.root.AddComponent<Camera>();
        cam.orthographic = true;
        s.root.transform.position = new Vector3(0, 0, -10);
        var doorGo = Go("Door", s.root);
        doorGo.AddComponent<Animation>().clip = new AnimationClip { name = "ShutterOpen", length = 1f, wrapMode = WrapMode.ClampForever };
        s.door = doorGo.AddComponent<ShutterClass>();
        var sparks = Go("Sparks", s.root);
        sparks.AddComponent<ParticleSystem>();
        s.handle = Go("Handle", s.root);
        s.handle.transform.position = new Vector3(-20, 0, 0);
        s.handle.AddComponent<SphereCollider>();
        var slider = s.handle.AddComponent<SilderShutter>();
        slider.cam = cam;
        slider.particles = sparks;
        slider.openningDuration = 3f;
        s.root.SetActive(true);
        return s;
    }

    // The garage tutorial: its panel with pages in a grid and a hidden continue button.
    static ShowTutorial BuildTutorial(out UIGridSelected pages, out GameObject continueButton)
    {
        var go = Go("Tutorial", null, false);
        var panel = Go("TutorialPanel", go);
        var grid = pages = Add<UIGridSelected>("Pages", panel);
        grid.nodesParent = grid.gameObject;
        var list = Enumerable.Range(0, 3).Select(i => Add<EventListener>("Page" + i, grid.gameObject)).ToArray();
        for (int i = 0; i < list.Length; i++)
        {
            if (i > 0) list[i].left = list[i - 1];
            if (i < list.Length - 1) list[i].right = list[i + 1];
        }
        continueButton = Go("Continue", panel, false);
        continueButton.AddComponent<SphereCollider>();
        var t = go.AddComponent<ShowTutorial>();
        t.tutorialPanel = panel;
        t.Pages = list;
        t.grid = pages;
        t.continueButton = continueButton.AddComponent<EventListener>();
        go.SetActive(true);
        return t;
    }

    [Fact]
    public void J16_GarageTutorial_AllPagesSeenThenContinueOpensShutter()
    {
        var grid = CarsGrid(("car_gtr", "GTR"), ("car_zx", "ZX"));
        Add<InstantiateCars>("InstantiateCars").carsGrid = grid;
        EncryptedPlayerPrefs.SetString("NewCars", "car_zx");
        var shutter = BuildShutter();
        var tutorial = BuildTutorial(out UIGridSelected pages, out GameObject cont);
        var panel = tutorial.tutorialPanel;
        Assert.False(panel.activeSelf);

        PlayerLoop.Run(3.2f);
        Assert.True(panel.activeSelf);
        Assert.True(ShowTutorial.IsVisible);
        Assert.False(shutter.handle.GetComponent<Collider>().enabled);

        // The player pages through with the arrow keys; continue appears once every page was seen.
        pages.Selected = tutorial.Pages[0].gameObject;
        Input.SetKey(KeyCode.RightArrow, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.RightArrow, false);
        PlayerLoop.Frame();
        Assert.Same(tutorial.Pages[1].gameObject, pages.Selected);
        Assert.False(cont.activeSelf);
        pages.Selected = tutorial.Pages[2].gameObject;
        Assert.True(cont.activeSelf);

        cont.SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.False(ShowTutorial.IsVisible);
        Assert.True(tutorial == null);
        Assert.True(shutter.handle.GetComponent<Collider>().enabled);

        // The shutter opens after its opening time, the new car is selected, and the opened shutter goes.
        PlayerLoop.Run(3.2f);
        Assert.True(shutter.handle == null);
        Assert.Equal("ZX", grid.Selected.name);
        Assert.True(RunUntil(() => shutter.root == null));
    }

    [Fact]
    public void Shutter_TutorialSkippedOnceSeen_ShortDragSlidesBackLongDragOpens()
    {
        // The tutorial of this build was finished before: it goes at once and the shutter stays for the player.
        EncryptedPlayerPrefs.SetInt("TutorialInGarage" + GameConfig.bundleVersion, 1);
        var shutter = BuildShutter();
        var tutorial = BuildTutorial(out _, out _);
        PlayerLoop.Run(3.2f);
        Assert.True(tutorial == null);
        Assert.False(ShowTutorial.IsVisible);
        Assert.True(shutter.handle != null);

        // Dragging the handle a quarter of the screen and letting go: it slides back, the door stays shut.
        var cam = shutter.root.GetComponent<Camera>();
        shutter.handle.transform.position = cam.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 10));
        Physics.Register(shutter.handle.GetComponent<Collider>(), new Bounds(shutter.handle.transform.position, new Vector3(1, 100, 1)));
        Vector2 start = cam.WorldToScreenPoint(shutter.handle.transform.position);
        FingerGestures.RaiseFingerDragBegin(0, start, start);
        FingerGestures.RaiseFingerDragMove(0, new Vector2(Screen.width * 0.25f, start.y), Vector2.zero);
        PlayerLoop.Frame();
        Assert.Equal(Screen.width * 0.25f, cam.WorldToScreenPoint(shutter.handle.transform.position).x, 0);
        FingerGestures.RaiseFingerDragEnd(0, new Vector2(Screen.width * 0.25f, start.y));
        PlayerLoop.Run(1);
        Assert.Equal(0f, cam.WorldToScreenPoint(shutter.handle.transform.position).x, 0);
        Assert.True(shutter.root != null);

        // Past half the screen: the door plays open and the shutter goes.
        Vector2 at = cam.WorldToScreenPoint(shutter.handle.transform.position);
        FingerGestures.RaiseFingerDragBegin(1, at, at);
        FingerGestures.RaiseFingerDragMove(1, new Vector2(Screen.width * 0.75f, at.y), Vector2.zero);
        FingerGestures.RaiseFingerDragEnd(1, new Vector2(Screen.width * 0.75f, at.y));
        PlayerLoop.Frame();
        Assert.True(shutter.handle == null);
        Assert.True(RunUntil(() => shutter.root == null));
    }
}
