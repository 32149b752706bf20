using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Job J39 (cameras), the rest: the spectator's screen (WatcherGui) and the launch camera (LaunchCam).
public class WatcherTests : GameTest
{
    // The online race scene as its scene file holds it (after CameraTests.RaceScene): MAIN with its
    // Photon view and multiplayer mode, the GUI with the player's and the spectator's controls, and
    // the camera rig with Edy's cameras, the interior switch and, between rig and main camera, the
    // launch camera with its shake.
    sealed class RaceScene
    {
        public GameObject Main, Rig, Gui, Cam, CameraButton, PlayerControls, WatcherPanel;
        public GameSession Session;
        public CameraControl Control;
        public CamSmoothFollow Follow;
        public LaunchCam Launch;
        public WatcherGui Watcher;

        public RaceScene(string gameMode)
        {
            GameManager.gameType = "multi player";
            GameManager.gameMode = gameMode;
            GameManager.gameDifficulty = "Easy";
            GameData.Enable = true;
            ConfigFile.UserId = "watch" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var roots = new List<GameObject>();
            GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }
            GameObject Child(GameObject parent, string name) { var g = new GameObject(name); g.transform.parent = parent.transform; return g; }

            Root("carSpawnPoint");
            Root("coneSpawnPoint").transform.position = new Vector3(0, 0, 40);

            Rig = Root("CameraRig");
            Control = Rig.AddComponent<CameraControl>();
            Follow = Rig.AddComponent<CamSmoothFollow>();
            var chase = Rig.AddComponent<CamSmoothLookAtFromPos>();
            var fixTo = Rig.AddComponent<CamFixTo>();
            var street = Rig.AddComponent<CamSmoothLookAtFromPosOverride>();
            Control.cameras = new Behaviour[] { Follow, chase, fixTo, street };
            Rig.AddComponent<InteriorSwitch>();
            var launch = Child(Rig, "LaunchCam");
            Launch = launch.AddComponent<LaunchCam>();
            Launch.driftCam = Follow;
            Launch.anim = Child(launch, "Shake").AddComponent<Animator>();
            Launch.anim.enabled = false;
            Cam = Child(launch, "MainCamera");
            Cam.AddComponent<Camera>();
            var look = Cam.AddComponent<LookAtTheTarget>();
            var boost = Cam.AddComponent<BoostCamera>();
            fixTo.Pos = Cam.transform;

            Gui = Root("GUI");
            var gui = Gui.AddComponent<GUIManager>();
            var spectate = Child(Gui, "ChangeTargetButton");
            gui.ChangeTargetButton = spectate.AddComponent<ChangeTarget>();
            gui.ChangeTargetButton.camLookAt = chase;
            gui.ChangeTargetButton.targetName = Child(spectate, "TargetName").AddComponent<UILabel>();
            var power = Child(Gui, "LaunchPower");
            gui.acceleratePowerLabel = Child(power, "Label").AddComponent<UILabel>();
            Wire(gui);
            gui.restoreObjects = new[] { new GameObject("Controls"), new GameObject("Hud") };
            PlayerControls = Child(Gui, "PlayerControls");
            gui.playerGUI = new[] { PlayerControls };
            WatcherPanel = Child(Gui, "WatcherControls");
            WatcherPanel.SetActive(false);
            Watcher = WatcherPanel.AddComponent<WatcherGui>();
            BuildWatcher(Watcher);
            gui.watcherGUI = new[] { WatcherPanel };

            Main = Root("MAIN");
            var input = Main.AddComponent<RelayGUIInput>();
            gui.ChangeTargetButton.rInput = input;
            Main.AddComponent<CarMain>();
            var free = Main.AddComponent<InitializeFreeMode>(); free.enabled = false;
            var time = Main.AddComponent<InitializeTimeTrialMode>(); time.enabled = false;
            Main.AddComponent<InstantiatePrefab>();
            var proxy = Main.AddComponent<PlayMakerProxy>();
            CameraButton = Child(Gui, "Camera Button");
            var message = CameraButton.AddComponent<UIButtonMessage>();
            message.target = Rig;
            message.functionName = "Next";
            proxy.CameraButton = CameraButton;
            Session = Main.AddComponent<GameSession>();
            Session.interiorCam = Rig.GetComponent<InteriorSwitch>();
            Session.cameraControl = Control;
            Session.camLookAt = chase;
            Session.smLookAt = look;
            Session.mainCamera = Cam;
            Session.boostCamera = boost;
            Wire(input);
            Wire(proxy);
            Wire(Session);
            Wire(time);
            Wire(Session.rankObject.gameObject.AddComponent<RankBoard>());
            // The launch button is held: press sends LaunchPress to MAIN, release LaunchRelease.
            foreach (var (trigger, function) in new[] { (UIButtonMessage.Trigger.OnPress, "LaunchPress"), (UIButtonMessage.Trigger.OnRelease, "LaunchRelease") })
            {
                var m = Session.launchButton.gameObject.AddComponent<UIButtonMessage>();
                m.target = Main; m.trigger = trigger; m.functionName = function;
            }
            Main.AddComponent<PhotonView>();
            Main.AddComponent<InitializeMultiplayerTimeTrialMode>();
            new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby scene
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
                        Style(child);
                    var c = (Component)(child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType));
                    f.SetValue(owner, c);
                    if (c is ProgressButton pb) { child.AddComponent<Collider>(); Wire(pb); }
                }
                else UnityEngine.Object.Destroy(child);
            }
        }

        // A style banner: sound, animation, label and picture.
        static void Style(GameObject g)
        {
            g.AddComponent<AudioSource>();
            g.AddComponent<Animation>();
            var label = new GameObject("Label"); label.transform.parent = g.transform; label.AddComponent<UILabel>();
            var pic = new GameObject("Texture"); pic.transform.parent = g.transform; pic.AddComponent<UITextureDynamic>();
        }
    }

    readonly List<string> log = new List<string>();

    public WatcherTests()
    {
        GameManager.IsFullReplay = false;
        Director.IsVisible = false;
        AdManager.IsAdsEnabled = false;
        Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) log.Add(c + "\n" + st); };
    }

    string Errors => string.Join("\n---\n", log.Distinct().TakeLast(8));

    // A new player's game log has no profile file yet: GameData logs that and starts a fresh one.
    static bool FirstRunNote(string exception) => exception.StartsWith("FileNotFoundException") && exception.Contains(".profile");

    void Connect()
    {
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby));
    }

    [Fact]
    public void J39_Spectator_WatcherJoiningARunningRaceGetsTheFreeCameraCyclesTargetsAndLikes()
    {
        // A race already running, held by its master and two racers; the player joins it to watch.
        PhotonCloud.AddRemoteRoom("race1", 8, new Hashtable { ["RoomType"] = "Race" }, 3);
        Connect();
        PhotonNetwork.player.SetCustomProperties(new Hashtable { ["watcher"] = true });
        PhotonNetwork.JoinRoom("race1");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        PhotonPlayer master = PhotonNetwork.masterClient;
        PhotonPlayer[] racers = PhotonNetwork.playerList.Where(p => !p.isLocal && p != master).ToArray();
        PlayerPrefsWrapper.SetInt("watcher_RotateTip", 1);      // this tip was learned before
        PlayerPrefsWrapper.SetInt("watcher_PinchTip", 0);
        PlayerPrefsWrapper.SetInt("watcher_PanTip", 0);

        var scene = new RaceScene("Drift Race");
        GameSession s = scene.Session;
        PhotonView main = scene.Main.GetComponent<PhotonView>();
        // the master's cone, sent when the watcher joined, arrives as the race scene is loaded
        PhotonCloud.ReceiveRPC(main, "SpawnCone", master, new Vector3(5, 0, 30), Vector3.up);
        WatcherGui w = scene.Watcher;
        Assert.True(RunUntil(() => scene.WatcherPanel.activeInHierarchy && scene.Rig.GetComponent<Rigidbody>() != null, 10), Errors);
        PlayerLoop.Run(0.5f);

        // a watcher drives no car: the spectator's controls replace the player's
        Assert.True(GameManager.isWatcher);
        Assert.Null(s.PlayerCar);
        Assert.DoesNotContain(PhotonCloud.SentRPCs, r => r.methodName == "CreateRemoteCar");
        Assert.False(PhotonNetwork.player.customProperties.ContainsKey("score"));
        Assert.False(scene.PlayerControls.activeSelf);
        Assert.True(scene.WatcherPanel.activeSelf);
        // the round runs for him without a countdown of his own: the clock is shown
        Assert.True(s.gameStarted);
        Assert.True(s.timeLeftLabel.gameObject.activeSelf);

        // the free camera takes over the rig as a soft body and looks at the cone
        Rigidbody body = scene.Rig.GetComponent<Rigidbody>();
        Assert.False(body.useGravity);
        Assert.Equal(10f, body.drag);
        Assert.Equal(1f, scene.Rig.GetComponent<SphereCollider>().radius);
        GameObject cone = w.Target;
        Assert.NotNull(cone);
        Assert.StartsWith("ConeMulti", cone.name);
        Assert.Equal(new Vector3(5, 0, 30), cone.transform.position);
        Assert.Equal("", w.TargetLabel.text);
        // online: no step or time-scale controls; tips only for the gestures not yet learned
        Assert.False(w.stepButton.activeSelf);
        Assert.False(w.timeXGui.activeSelf);
        Assert.False(w.LikeButton.activeSelf);
        Assert.False(w.rotateTip.activeSelf);
        Assert.True(w.pinchTip.activeSelf);
        Assert.True(w.panTip.activeSelf);

        // the racers' cars arrive; the target button goes cone -> each car -> cone
        PhotonPlayer bob = racers[0], cem = racers[1];
        foreach (var (p, x) in new[] { (bob, -3), (cem, 3) })
            PhotonCloud.ReceiveRPC(main, "CreateRemoteCar", p, "LandCruiser", p.ID * PhotonNetwork.MAX_VIEW_IDS + 1, new Vector3(x, 0, 0), Vector3.forward, p.name, "us", "", "", "", "", "", "");
        Assert.True(RunUntil(() => NetworkRigidbody.Get(bob) != null && NetworkRigidbody.Get(cem) != null), Errors);
        var cars = UnityEngine.Object.FindObjectsOfType<NetworkRigidbody>();
        Assert.Equal(2, cars.Length);
        NetworkRigidbody.Get(cem).likes = 1;                     // Cem was liked already
        w.playpauseButton.SendMessage("OnClick");
        Assert.Same(cars[0].gameObject, w.Target);
        Assert.Equal(cars[0].owner.name, w.TargetLabel.text);
        Assert.Equal(cars[0].likes == 0, w.LikeButton.activeSelf);
        w.playpauseButton.SendMessage("OnClick");
        Assert.Same(cars[1].gameObject, w.Target);
        Assert.Equal(cars[1].owner.name, w.TargetLabel.text);
        Assert.Equal(cars[1].likes == 0, w.LikeButton.activeSelf);
        w.playpauseButton.SendMessage("OnClick");
        Assert.Same(cone, w.Target);
        Assert.Equal("", w.TargetLabel.text);
        Assert.False(w.LikeButton.activeSelf);

        // liking Bob's car tells Bob, and the like button goes away
        while (w.TargetCar == null || w.TargetCar.owner != bob) w.playpauseButton.SendMessage("OnClick");
        Assert.True(w.LikeButton.activeSelf);
        w.LikeButton.SendMessage("OnClick");
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "IGotLike" && r.target == bob);
        Assert.False(w.LikeButton.activeSelf);

        // the camera turns to the watched car: its body is spun from where it looks toward the car
        PlayerLoop.Run(0.5f);
        Vector3 toCar = (w.Target.transform.position - scene.Rig.transform.position).normalized;
        Vector3 turn = Vector3.Cross(scene.Rig.transform.forward, toCar);
        Assert.True(Vector3.Dot(turn, body.angularVelocity) > 0f, "spin " + body.angularVelocity + ", turn needed " + turn);

        // leaving the scene hands the rig back: no body, no collider
        UnityEngine.Object.Destroy(scene.WatcherPanel);
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.Null(scene.Rig.GetComponent<Rigidbody>());
        Assert.Null(scene.Rig.GetComponent<SphereCollider>());
        Assert.True(log.All(FirstRunNote), Errors);
    }

    [Fact]
    public void J39_LaunchCam_HeldLaunchZoomsToTheBumperCamRaisesSkidAndLetsGo()
    {
        PlayerPrefsWrapper.SetString("ControlType", "Keyboard");
        Connect();
        PhotonNetwork.CreateRoom("room1", true, true, 4, new Hashtable { ["RoomType"] = "Free" }, new string[0]);   // a hangout
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        var scene = new RaceScene("Free Mode");
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.gameStarted && s.PlayerCar != null && scene.Control.Target == s.PlayerCar.transform, 30), Errors);
        var car = s.PlayerCar.GetComponent<CarControl>();
        var sound = s.PlayerCar.GetComponent<CarSound>();
        Transform bumper = s.PlayerCar.transform.Find("ExternalCam2");
        Transform launch = scene.Launch.transform;
        GameObject button = s.launchButton.gameObject;
        Assert.True(RunUntil(() => button.activeInHierarchy, 5));   // offered to a car standing still

        // holding launch with full throttle: the car is held, the camera moves to the bumper, the
        // skid sound rises, the weight goes to the front wheels and the shake starts
        button.SendMessage("OnPress", true);
        Input.SetKey(KeyCode.UpArrow, true);
        PlayerLoop.Run(5f);
        Assert.True(car.motorInput > 0f);
        Assert.NotEqual((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);
        Assert.True(scene.Follow.reset);
        Assert.Equal(2f, sound.skidMaxVolume);
        Assert.Equal(new Vector3(0, 0, 1.3f), car.appliedCenterOfMass);
        Assert.True(scene.Launch.anim.enabled);
        Assert.True(Vector3.Distance(bumper.position, scene.Cam.transform.position) < 0.05f, "camera at " + scene.Cam.transform.position + ", bumper at " + bumper.position);

        // letting go: sound and weight as they were, the camera eases back onto the rig
        button.SendMessage("OnPress", false);
        PlayerLoop.Frame();
        Assert.Equal((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);
        Assert.Equal(1f, sound.skidMaxVolume);
        Assert.Equal(car.CenterOfMass.localPosition, car.appliedCenterOfMass);
        Assert.NotEqual(Vector3.zero, launch.localPosition);
        PlayerLoop.Run(1.2f);
        Assert.Equal(Vector3.zero, launch.localPosition);

        // another camera than the follow camera: the launch view snaps back at once
        button.SendMessage("OnPress", true);
        PlayerLoop.Run(1f);
        Assert.NotEqual(Vector3.zero, launch.localPosition);
        scene.CameraButton.SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.Equal(1, scene.Control.m_currCamera);
        Assert.NotEqual((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);
        Assert.Equal(Vector3.zero, launch.localPosition);
        Input.SetKey(KeyCode.UpArrow, false);
        button.SendMessage("OnPress", false);
        PlayerLoop.Frame();
        Assert.True(log.All(FirstRunNote), Errors);
    }
}
