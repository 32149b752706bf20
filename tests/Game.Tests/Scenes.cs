using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// The scene-building helpers several test classes share.

// The race scene as its scene file holds it: MAIN (its body and Photon view, session, input, car selection,
// mode initializers, intro proxy), the GUI (with the spectate button and its label, the launch power and
// XP labels), the camera rig with Edy's cameras (0 follow, 1 look-at, 2 fixed-to-car, 3 street) and the
// interior switch, the main camera with the nitro's BoostCamera and the photo mode's image effects (EffectsManager's
// ten, the depth of field last), the spawn points, the cars' parent and the
// skidmarks with their smoke, the InAppRecieptManager; every inspector reference set to an object of its own, the rank boards with three
// rows each. With launch (WatcherTests): between rig and main camera the launch camera with its shake, and the
// held launch button's messages to MAIN. With watcher (WatcherTests): the GUI's player controls and the spectator
// panel (WatcherGui). gameType: "multi player" for an online race; user: a fresh player id of that prefix (null:
// the player stays, as the lobby left it).
public sealed class RaceScene
{
    public GameObject Main, Rig, Gui, Cam;
    public GameSession Session;
    public RelayGUIInput Input;
    public PlayMakerProxy Proxy;
    public CameraControl Control;
    public CamSmoothLookAtFromPos Chase;
    public GameObject CameraButton;
    public CamSmoothFollow Follow;
    public LaunchCam Launch;
    public GameObject PlayerControls, WatcherPanel;
    public WatcherGui Watcher;

    public RaceScene(string gameMode, Action<GameObject> extra = null, string user = "modes",
        string gameType = "single player", bool launch = false, bool watcher = false)
    {
        GameManager.gameType = gameType;
        GameManager.gameMode = gameMode;
        GameManager.gameDifficulty = "Easy";
        GameData.Enable = true;
        if (user != null) ConfigFile.UserId = user + Guid.NewGuid().ToString("N").Substring(0, 8);

        var roots = new List<GameObject>();
        GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }
        GameObject Child(GameObject parent, string name) { var g = new GameObject(name); g.transform.parent = parent.transform; return g; }

        Root("carSpawnPoint");
        Root("coneSpawnPoint").transform.position = new Vector3(0, 0, 40);
        Root("cars");
        Root("InAppRecieptManager").AddComponent<InAppRecieptManager>();   // the server's tokens for a join from the in-race board
        var skid = Root("Skidmarks"); skid.AddComponent<Skidmarks>(); Child(skid, "Smoke").AddComponent<ParticleAnimator>();

        Rig = Root("CameraRig");
        Control = Rig.AddComponent<CameraControl>();
        Follow = Rig.AddComponent<CamSmoothFollow>();
        Chase = Rig.AddComponent<CamSmoothLookAtFromPos>();
        var fixTo = Rig.AddComponent<CamFixTo>();
        var street = Rig.AddComponent<CamSmoothLookAtFromPosOverride>();
        Control.cameras = new Behaviour[] { Follow, Chase, fixTo, street };
        Rig.AddComponent<InteriorSwitch>();
        Transform camParent = Rig.transform;
        if (launch)
        {
            var launchCam = Child(Rig, "LaunchCam");
            Launch = launchCam.AddComponent<LaunchCam>();
            Launch.driftCam = Follow;
            Launch.anim = Child(launchCam, "Shake").AddComponent<Animator>();
            Launch.anim.enabled = false;
            camParent = launchCam.transform;
        }
        Cam = new GameObject("MainCamera");
        Cam.transform.parent = camParent;
        Cam.AddComponent<Camera>();
        var look = Cam.AddComponent<LookAtTheTarget>();
        var boost = Cam.AddComponent<BoostCamera>();
        var dof = Cam.AddComponent<DepthOfFieldScatter>();
        Cam.AddComponent<EffectsManager>().fects = Enumerable.Range(0, 9).Select(i => (MonoBehaviour)Cam.AddComponent<NoiseEffect>()).Append(dof).ToArray();
        fixTo.Pos = Cam.transform;

        Gui = Root("GUI");
        var gui = Gui.AddComponent<GUIManager>();
        var spectate = new GameObject("ChangeTargetButton");
        spectate.transform.parent = Gui.transform;
        gui.ChangeTargetButton = spectate.AddComponent<ChangeTarget>();
        gui.ChangeTargetButton.camLookAt = Chase;
        var name = new GameObject("TargetName"); name.transform.parent = spectate.transform;
        gui.ChangeTargetButton.targetName = name.AddComponent<UILabel>();
        var power = new GameObject("LaunchPower");                     // the launch power panel
        power.transform.parent = Gui.transform;
        gui.acceleratePowerLabel = new GameObject("Label").AddComponent<UILabel>();
        gui.acceleratePowerLabel.transform.parent = power.transform;
        Wire(gui);
        var xp = new GameObject("Xpcount"); xp.transform.parent = gui.xpAnimation.transform; xp.AddComponent<UILabel>();
        gui.restoreObjects = new[] { new GameObject("Controls"), new GameObject("Hud") };   // the HUD the director hides
        if (watcher)
        {
            PlayerControls = Child(Gui, "PlayerControls");
            gui.playerGUI = new[] { PlayerControls };
            WatcherPanel = Child(Gui, "WatcherControls");
            WatcherPanel.SetActive(false);
            Watcher = WatcherPanel.AddComponent<WatcherGui>();
            BuildWatcher(Watcher);
            gui.watcherGUI = new[] { WatcherPanel };
        }

        Main = Root("MAIN");
        Main.AddComponent<Rigidbody>();
        Main.AddComponent<PhotonView>().viewID = 2;
        Input = Main.AddComponent<RelayGUIInput>();
        gui.ChangeTargetButton.rInput = Input;
        Main.AddComponent<CarMain>();
        var free = Main.AddComponent<InitializeFreeMode>(); free.enabled = false;
        var time = Main.AddComponent<InitializeTimeTrialMode>(); time.enabled = false;
        Main.AddComponent<InitializeMultiplayerTimeTrialMode>().enabled = false;
        Transform aiSpawn = Root("aiSpawnPoint").transform;   // a time trial's AI opponent starts here
        aiSpawn.position = new Vector3(5, 0, 0);
        Main.AddComponent<InstantiatePrefab>().aiSpawnPoints = new[] { aiSpawn };
        var proxy = Proxy = Main.AddComponent<PlayMakerProxy>();
        CameraButton = new GameObject("Camera Button");              // NGUI button message to the rig
        CameraButton.transform.parent = Gui.transform;
        var message = CameraButton.AddComponent<UIButtonMessage>();
        message.target = Rig;
        message.functionName = "Next";
        proxy.CameraButton = CameraButton;
        Session = Main.AddComponent<GameSession>();
        Session.interiorCam = Rig.GetComponent<InteriorSwitch>();
        Session.cameraControl = Control;
        Session.camLookAt = Chase;
        Session.smLookAt = look;
        Session.mainCamera = Cam;
        Session.boostCamera = boost;
        Wire(Input);
        new GameObject("Label").AddComponent<UILabelDynamic>().transform.parent = Input.droneButton.transform;
        Wire(proxy);
        Wire(Session);
        Wire(time);
        foreach (UIAnchor board in new[] { Session.rankObject, Session.rankObject2 })
        {
            RankBoard rank = board.gameObject.AddComponent<RankBoard>();
            Wire(rank);
            rank.rankRows = Enumerable.Range(1, 3).Select(i =>
            {
                RankItem item = Child(board.gameObject, "Row" + i).AddComponent<RankItem>();
                Wire(item);
                return item;
            }).ToArray();
        }
        if (launch)   // the launch button is held: press sends LaunchPress to MAIN, release LaunchRelease
            foreach (var (trigger, function) in new[] { (UIButtonMessage.Trigger.OnPress, "LaunchPress"), (UIButtonMessage.Trigger.OnRelease, "LaunchRelease") })
            {
                var m = Session.launchButton.gameObject.AddComponent<UIButtonMessage>();
                m.target = Main; m.trigger = trigger; m.functionName = function;
            }
        extra?.Invoke(Main);
        foreach (var g in roots) g.SetActive(true);
    }

    // The spectator panel: its buttons (NGUI button messages to the panel), target label, like
    // button, effect buttons with their two icons, and the gesture tips.
    static void BuildWatcher(WatcherGui w)
    {
        GameObject Child(GameObject parent, string name) { var g = new GameObject(name); g.transform.parent = parent.transform; return g; }
        GameObject Icons(GameObject g) { Child(g, "icon"); Child(g, "icon_d"); return g; }
        foreach (FieldInfo f in typeof(WatcherGui).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.FieldType != typeof(GameObject) || f.Name == "Target" || f.Name.EndsWith("Tip")) continue;
            var g = Child(w.gameObject, f.Name);
            g.AddComponent<Collider>();
            f.SetValue(w, g);
        }
        Icons(w.linkButton);
        w.defaultEffects = new[] { Icons(Child(w.effectsPanel, "focus")), Icons(Child(w.effectsPanel, "blur")) };
        foreach (var tip in new[] { "swipe", "rotate", "zoom" }) Child(w.mobileTips, tip);
        w.TargetLabel = Child(w.gameObject, "TargetLabel").AddComponent<UILabel>();
        w.toggleGestureIcon = Child(w.gameObject, "GestureIcon").AddComponent<UITextureDynamic>();
        foreach (var (button, function) in new[] { (w.playpauseButton, "TogglePlayPause"), (w.LikeButton, "LikeClicked") })
        {
            var m = button.AddComponent<UIButtonMessage>();
            m.target = w.gameObject; m.functionName = function;
        }
    }

    // Sets each unset inspector reference (an object or a component) to a child object of that name.
    public static void Wire(MonoBehaviour owner)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(owner) as UnityEngine.Object != null) continue;
            if (f.Name == "tutorialObject" || f.Name == "AnimationObject") continue;
            var child = new GameObject(f.Name);
            child.transform.parent = owner.transform;
            if (f.FieldType == typeof(GameObject)) { child.AddComponent<Collider>(); f.SetValue(owner, child); }
            else if (f.FieldType == typeof(Transform)) f.SetValue(owner, child.transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
            {
                if (f.FieldType == typeof(TimedObject) || f.FieldType == typeof(ProgressButton))
                    TrackWiring.Style(child);
                var c = (Component)(child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType));
                f.SetValue(owner, c);
                if (c is ProgressButton pb) { child.AddComponent<Collider>(); Wire(pb); }
            }
            else UnityEngine.Object.Destroy(child);
        }
    }

}

// The test classes of the race jobs on RaceScene (ModesTests, PowerUpTests, StyleTests): the warnings and
// errors the game logs, for the failure messages.
public abstract class RaceTest : GameTest
{
    protected readonly List<string> log = new List<string>();

    protected RaceTest()
    {
        GameManager.IsFullReplay = false;
        Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log) log.Add(c + "\n" + st); };
    }

    protected string Errors => string.Join("\n---\n", log.Distinct().Where(l => !l.StartsWith("can not find")).TakeLast(12));

    // Runs the session until the 3-2-1-Go is over and the player drives.
    protected void Started(RaceScene scene)
    {
        Assert.True(RunUntil(() => scene.Session.gameStarted && scene.Input.enableControls, 30), Errors);
    }

    protected static string Label(ProgressButton b) => b.label.TextKey;

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // Joins a room of its own (with these room properties) as its master, as the lobby leaves the player before a race.
    internal static void InARoom(Hashtable properties = null)
    {
        new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connected));
        PhotonNetwork.CreateRoom("room1", true, true, 4, properties ?? new Hashtable(), new string[0]);
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
    }
}

// The wiring of the level objects DrivingTests builds (climbs, lap race, path HUD), and the style banner of the race scene.
static class TrackWiring
{
    // Sets each unset inspector reference (an object or a component) to a child object of that name;
    // the game's own components placed so get their references set the same way.
    public static void Wire(MonoBehaviour owner, int depth = 0)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(owner) as UnityEngine.Object != null) continue;
            if (f.Name == "tutorialObject" || f.Name == "AnimationObject") continue;
            if (f.FieldType == typeof(NetworkRigidbody) || f.FieldType == typeof(NetworkBall) || f.FieldType == typeof(CarControl)) continue;
            var child = new GameObject(f.Name);
            child.transform.parent = owner.transform;
            if (f.FieldType == typeof(GameObject))
            {
                new GameObject("Label").transform.parent = child.transform;
                f.SetValue(owner, child);
            }
            else if (f.FieldType == typeof(Transform)) f.SetValue(owner, child.transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
            {
                if (f.FieldType == typeof(TimedObject)) Style(child);
                var c = child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType);
                f.SetValue(owner, c);
                if (c is MonoBehaviour mb && f.FieldType.Assembly == typeof(GameSession).Assembly && depth < 2)
                {
                    child.AddComponent<SphereCollider>();
                    Wire(mb, depth + 1);
                }
            }
            else UnityEngine.Object.Destroy(child);
        }
    }

    // A style banner: sound, animation, label and picture.
    public static void Style(GameObject g)
    {
        g.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/style");
        g.AddComponent<Animation>();
        var label = new GameObject("Label"); label.transform.parent = g.transform; label.AddComponent<UILabel>();
        var pic = new GameObject("Texture"); pic.transform.parent = g.transform; pic.AddComponent<UITextureDynamic>();
    }
}

// The test classes of the Photon lobby jobs (LobbyTests, OnlineTests): the garage the lobby opens from,
// the lobby itself and the online track a race loads.
public abstract class LobbyTest : GameTest
{
    protected LobbyTest()
    {
        NetworkLobby.version = 1;
        NetworkLobby.UseWebRooms = false;
        NetworkLobby.isPro = false;
        NetworkLobby.Instance = null;
        GameManager.gameType = string.Empty;
        GameManager.roomType = string.Empty;
        ConfigFile.UserId = "g77";
    }

    // The game statics these jobs set are put back for the tests that follow.
    public override void Dispose()
    {
        NetworkLobby.version = -1;
        NetworkLobby.isPro = false;
        GameManager.gameType = string.Empty;
        GameManager.roomType = string.Empty;
        base.Dispose();
    }

    protected static void SignIn()
    {
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "g77";
        GooglePlayGames.PlayGamesPlatform.LocalPlayerName = "Driver";
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
    }

    // The garage's multiplayer objects: the managers, the lobby, the camera rig and the menu buttons.
    protected static PhotonStartMultiPlayer BuildGarage()
    {
        UnityEngine.Object.Instantiate(Resources.Load("manager"));
        new GameObject("NetworkLobby").AddComponent<NetworkLobby>();
        GameObject rig = new GameObject("CameraRig");
        GameObject height = new GameObject("Height");
        height.transform.parent = rig.transform;
        height.AddComponent<Animation>();
        height.AddComponent<Camera>();
        height.AddComponent<DrawFocuseArea>();
        GameObject rigGui = new GameObject("GarageGui");
        rigGui.transform.parent = rig.transform;
        rig.AddComponent<CameraRotate>().guiObject = rigGui;
        GameObject car = new GameObject("LandCruiser");
        car.SetActive(false);
        CarInformations info = car.AddComponent<CarInformations>();
        info.carID = "car_landcruiser";
        info.carName = "LandCruiser";
        info.carModelHIAsset = "LandCruiser";
        info.HideGuiObjectsIfLocked = new GameObject[0];
        car.SetActive(true);
        PlayerPrefsWrapper.SetString("car_body_model", "LandCruiser");
        return new GameObject("Multiplayer").AddComponent<PhotonStartMultiPlayer>();
    }

    protected static Hashtable RoomProps(string host, string track, double version = 1.0, bool blocked = false, bool playing = false)
    {
        return new Hashtable { ["playerName"] = host, ["gameTrack"] = track, ["version"] = version, ["gameIsPlaying"] = playing, ["sessionIsBlocked"] = blocked };
    }

    protected static bool Shown(string view) => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == view);

    protected static PhotonHostIcon[] Rows() => GameObject.Find("photon_multiplayer_hosts").GetComponentsInChildren<PhotonHostIcon>();

    // The lobby opened from the garage, as the player does before creating or joining.
    protected static PhotonStartMultiPlayer OpenLobby()
    {
        SignIn();
        PlayerPrefsWrapper.SetString("playerName", "Driver");
        new GameObject("InAppRecieptManager").AddComponent<InAppRecieptManager>();
        PhotonStartMultiPlayer button = BuildGarage();
        PlayerLoop.Frame();
        button.SendMessage("OnClick");
        Assert.True(RunUntil(() => Shown("photon_multiplayer_hosts")));
        return button;
    }

    protected static PhotonCreateGame OpenCreateGame()
    {
        GameObject.Find("photon_multiplayer_menu/CreateHost").SendMessage("OnPress", true);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<PhotonCreateGame>() != null));
        PlayerLoop.Frame();
        return UnityEngine.Object.FindObjectOfType<PhotonCreateGame>();
    }

    protected static void Pick(UIGridSelected grid, string item) => grid.Selected = grid.transform.Find(item).gameObject;

    // The online track the lobby loads: the race scene (RaceScene) for the lobby's player, mode and game type.
    // With resultButtons (OnlineTests), the result screen's like and restart buttons send their messages to the session.
    protected static void BuildOnlineTrack(bool resultButtons = false)
    {
        new RaceScene(GameManager.gameMode, main =>
        {
            if (!resultButtons) return;
            var session = main.GetComponent<GameSession>();
            var like = session.resultLikeButton.AddComponent<UIButtonMessage>();
            like.target = main;
            like.functionName = "OnResultLike";
            var restart = session.restartButton.gameObject.AddComponent<UIButtonMessage>();
            restart.target = main;
            restart.functionName = "sendRestartGameRPC";
        }, user: null, gameType: GameManager.gameType);
    }
}

// The garage objects GarageTests and RewardsTests build.
static class GarageScene
{
    public static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component => Go(name, parent).AddComponent<T>();

    // A garage car (of the cars grid: below it).
    public static CarInformations Car(string id, string name, GameObject parent = null)
    {
        var go = Go(name, parent, false);
        var car = go.AddComponent<CarInformations>();
        car.carID = id;
        car.carName = name;
        car.HideGuiObjectsIfLocked = new GameObject[0];
        go.SetActive(true);
        return car;
    }

    // The gifting page the garage holds hidden (its gifts button shows it), with its Instance set: the
    // bundle tiles ask it for the gifts again after a purchase.
    public static GiftingPage HiddenGiftingPage()
    {
        var page = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("GiftingPage"))).GetComponent<GiftingPage>();
        GiftingPage.Instance = page;
        return page;
    }

    // The garage camera rig (its height animation below it, the garage GUI it shows; car buttons answer
    // clicks only when it is there).
    public static CameraRotate CameraRig()
    {
        var root = Go("CameraRig", null, false);
        var upDown = Go("UpDown", root);
        upDown.AddComponent<Animation>();
        Add<Camera>("Camera", upDown);
        var rotate = root.AddComponent<CameraRotate>();
        rotate.guiObject = Go("GarageGui");
        root.SetActive(true);
        return rotate;
    }
}

// The multiplayer leaderboard as J64 (SocialTests) and J53 (NewsTests) open it: Alice, Me and Bob with
// overall and daily scores on the server (with avatars: pictures for Alice and Bob, none for Me), the
// chat as the test sets it up, then the board opened from its button.
static class LeaderboardScene
{
    public static LeaderBoardView2 Open(GameServer.Server server, Action chat, bool avatars = false)
    {
        foreach (var (id, name, score, day) in new[] { ("f1", "Alice", 900, 50), ("me1", "Me", 600, 80), ("f2", "Bob", 300, 0) })
        {
            var p = server.GetPlayer(id);
            p.Name = name;
            p.Scores["score"] = score;
            p.Scores["day_score"] = day;
            p.Bundle = GameConfig.bundleIdentifier;
            if (avatars) p.Avatar = id == "me1" ? null : new byte[] { 1, 2, 3, (byte)id[1] };   // "Me" has no picture
        }
        chat();
        LeaderBoardView2.Visible = false;
        new GameObject("LeaderboardButton").AddComponent<MultiplayerLeaderboard2>().SendMessage("OnClick");
        return UnityEngine.Object.FindObjectOfType<LeaderBoardView2>();
    }
}

// The download queue RecordsTests and NewsTests load pictures through.
static class DownloadSetup
{
    public static void EnsureDownloadManager()
    {
        if (DownloadManager.instance == null && UnityEngine.Object.FindObjectOfType<DownloadManager>() == null)
            new GameObject("DownloadManager").AddComponent<DownloadManager>();   // kept across scenes in the game
    }
}

// The club hub as the garage's clubs button opens it (ClubTests, SocialTests, JoinTests).
static class ClubHub
{
    public static DriftClubUIHandler Open()
    {
        new GameObject("ClubsButton").AddComponent<CreateGuiButton>().gui = "(DriftClub)";
        GameObject.Find("ClubsButton").SendMessage("OnClick");
        return UnityEngine.Object.FindObjectOfType<DriftClubUIHandler>();
    }

    // Chat and the club manager are up; sign-in fetches the player's club; the hub opened then shows the club page.
    public static (DriftClubManager, MyClub) OpenMyClub()
    {
        var chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        Assert.True(PlayerLoop.RunUntil(() => chat.JoinedChannels.Contains(ChatManager.GlobalChannel), 10));
        var clubs = new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
        PlayerLoop.Frame();
        NetworkChecker.SignInCallBack();
        Assert.True(PlayerLoop.RunUntil(() => clubs.joinedClub != null && !clubs.isCooking(), 10));
        var hub = Open();
        Assert.True(PlayerLoop.RunUntil(() => hub.myClub.gameObject.activeSelf, 10));
        PlayerLoop.Frame();
        return (clubs, hub.myClub);
    }
}
