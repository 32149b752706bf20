using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Job J35 (the power-ups besides NOS) and J36 (supply spawn and pick-up).
public class PowerUpTests : GameTest
{
    // The race scene as its scene file holds it: MAIN (session, input, car selection, mode initializers,
    // intro proxy), the GUI, the camera rig and the spawn points; every inspector reference set to an
    // object of its own.
    sealed class RaceScene
    {
        public GameObject Main, Rig, Gui;
        public GameSession Session;
        public RelayGUIInput Input;

        public RaceScene(string gameMode, Action<GameObject> extra = null)
        {
            GameManager.gameType = "single player";
            GameManager.gameMode = gameMode;
            GameManager.gameDifficulty = "Easy";
            GameData.Enable = true;
            ConfigFile.UserId = "modes" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var roots = new List<GameObject>();
            GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }

            Root("carSpawnPoint");
            Root("coneSpawnPoint").transform.position = new Vector3(0, 0, 40);

            Rig = Root("CameraRig");
            Rig.AddComponent<InteriorSwitch>();
            var fixTo = Rig.AddComponent<CamFixTo>();
            var chase = Rig.AddComponent<CamSmoothLookAtFromPos>();
            var control = Rig.AddComponent<CameraControl>();
            var cam = new GameObject("MainCamera");
            cam.transform.parent = Rig.transform;
            cam.AddComponent<Camera>();
            var look = cam.AddComponent<LookAtTheTarget>();
            fixTo.Pos = cam.transform;

            Gui = Root("GUI");
            var gui = Gui.AddComponent<GUIManager>();
            Wire(gui);
            gui.restoreObjects = new[] { new GameObject("Controls"), new GameObject("Hud") };   // the HUD the director hides

            Main = Root("MAIN");
            Input = Main.AddComponent<RelayGUIInput>();
            Main.AddComponent<CarMain>();
            var free = Main.AddComponent<InitializeFreeMode>(); free.enabled = false;
            var time = Main.AddComponent<InitializeTimeTrialMode>(); time.enabled = false;
            Main.AddComponent<InstantiatePrefab>();
            var proxy = Main.AddComponent<PlayMakerProxy>();
            Session = Main.AddComponent<GameSession>();
            Session.interiorCam = Rig.GetComponent<InteriorSwitch>();
            Session.cameraControl = control;
            Session.camLookAt = chase;
            Session.smLookAt = look;
            Session.mainCamera = cam;
            Wire(Input);
            Wire(proxy);
            Wire(Session);
            Wire(time);
            Wire(Session.rankObject.gameObject.AddComponent<RankBoard>());
            extra?.Invoke(Main);
            foreach (var g in roots) g.SetActive(true);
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

    void Started(RaceScene scene)
    {
        Assert.True(RunUntil(() => scene.Session.gameStarted && scene.Input.enableControls, 30), Errors);
    }

    static string Label(ProgressButton b) => b.label.TextKey;

    readonly List<string> log = new List<string>();

    public PowerUpTests()
    {
        GameManager.IsFullReplay = false;
        Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log) log.Add(c + "\n" + st); };
    }

    string Errors => string.Join("\n---\n", log.Distinct().Where(l => !l.StartsWith("can not find")).TakeLast(12));

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    // Joins a room of its own as its master, as the lobby leaves the player before a race.
    void InARoom()
    {
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connected));
        PhotonNetwork.CreateRoom("room1", true, true, 4, new ExitGames.Client.Photon.Hashtable(), new string[0]);
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
    }

    // The records in the player's GameData log file, read with the game's own id table and Read.
    static List<ActionV0> LogRecords(string file)
    {
        var types = (Dictionary<ushort, Type>)typeof(GameData).GetField("types", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        byte[] bytes;
        using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { var ms = new MemoryStream(); fs.CopyTo(ms); bytes = ms.ToArray(); }
        var r = new BinaryReader(new MemoryStream(bytes));
        var list = new List<ActionV0>();
        while (r.BaseStream.Position < bytes.Length)
        {
            var a = (ActionV0)Activator.CreateInstance(types[r.ReadUInt16()]);
            a.Read(r);
            list.Add(a);
        }
        return list;
    }

    [Fact]
    public void J35_PowerUps_EachHandlerUsesItsChargeOrTogglesAndTheCountsAreKept()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("SMOKE", 2);
        PlayerPrefs.SetInt("EFFECT", 1);
        var scene = new RaceScene("Free Mode");
        var quit = new GameObject("QuitButton").AddComponent<GoToFirstScene>();
        Started(scene);
        GameSession s = scene.Session;
        GameObject main = scene.Main;
        var car = s.PlayerCar.GetComponent<CarControl>();
        var settings = s.PlayerCar.GetComponent<CarSettings>();
        Assert.Equal("2", Label(s.smokeButton));
        Assert.Equal("1", Label(s.effectsButton));

        // smoke: one charge, the gauge drains over 5 s and refills over 5 s
        main.SendMessage("SmokeButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("1", Label(s.smokeButton));
        Assert.True(s.smokeButton.icon_inuse.enabled);
        PlayerLoop.Run(2.5f);
        Assert.InRange(s.ppGuiSmoke.progress, 40, 60);
        PlayerLoop.Run(2.5f);
        Assert.InRange(s.ppGuiSmoke.progress, 0, 10);
        PlayerLoop.Run(5.5f);
        Assert.Equal(100, s.ppGuiSmoke.progress);
        Assert.True(s.smokeButton.icon.enabled);              // one left: enabled again

        // effect: the last charge, so the button is disabled while it plays
        main.SendMessage("EffectButtonClicked");
        PlayerLoop.Frame();
        Assert.Equal("0", Label(s.effectsButton));
        PlayerLoop.Run(1f);
        Assert.True(s.effectsButton.icon_inuse.enabled);
        Assert.InRange(s.ppGuiEffect.progress, 0, 90);       // its tank drains while it plays

        // siren, axle and vanish toggle the car and their buttons
        main.SendMessage("ToggleSiren");
        Assert.True(car.sirenOn);
        Assert.True(s.sirenButton.icon_inuse.enabled);
        main.SendMessage("ToggleAxle");
        Assert.Equal(2, settings.tractionAxle);
        main.SendMessage("ToggleAxle");
        Assert.Equal(0, settings.tractionAxle);
        main.SendMessage("ToggleVanish");
        Assert.False(car.visible);
        main.SendMessage("ToggleVanish");
        Assert.True(car.visible);

        // launch control: shown after a second standing still; held, the car is pinned; released, free
        PlayerLoop.Run(1.2f);
        Assert.True(s.launchButton.gameObject.activeSelf);
        main.SendMessage("LaunchPress");
        Assert.Equal((RigidbodyConstraints)90, s.PlayerCar.rigidbody.constraints);
        Assert.True(s.launchButton.icon_inuse.enabled);
        main.SendMessage("LaunchRelease");
        Assert.Equal((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);

        // slow motion: pausing offline runs its 5 s meter in real time; resumed, it refills
        main.SendMessage("PauseGame");
        Assert.Equal(0f, Time.timeScale);
        PlayerLoop.Run(1f);
        Assert.True(s.slowmoButton.icon_inuse.enabled, Errors);
        Assert.InRange(s.ppGuiSlow.progress, 1, 90);

        // every action went on the session's record
        var kinds = s.actions.Select(a => a.GetType()).ToList();
        foreach (var t in new[] { typeof(SmokeButtonAction), typeof(EffectButtonAction), typeof(SirenButtonAction), typeof(AxleButtonAction), typeof(VanishButtonAction), typeof(LaunchButtonAction), typeof(SlowButtonAction) })
            Assert.Contains(t, kinds);

        // quitting keeps the counts and the GameData log gets the uses
        quit.SendMessage("OnPress", true);
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedSmoke"));
        Assert.Equal(1, PlayerPrefs.GetInt("ConsumedEffect"));
        string file = Path.Combine(DataPath, ConfigFile.UserId + ".data");
        Assert.True(RunUntil(() => File.Exists(file) && LogRecords(file).OfType<SessionClosedByUserV0>().Any(), 10), Errors);
        var records = LogRecords(file);
        Assert.Single(records.OfType<SmokeUsedV0>());
        Assert.Single(records.OfType<EffectUsedV0>());
    }

    [Fact]
    public void J36_Supply_ButtonSpawnsAPickUpThatGivesTenNos()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("NOS", 2);
        PlayerPrefs.SetString("supply_last_use", "0");
        InARoom();
        SupplySpawnPoint point = null;
        var scene = new RaceScene("Free Mode", main =>
        {
            main.AddComponent<PhotonView>();
            main.AddComponent<InitializeMultiplayerTimeTrialMode>();
            point = new GameObject("SupplyPoint").AddComponent<SupplySpawnPoint>();
            point.prefab = "SupplyNos";
            point.transform.position = new Vector3(5, 0, 30);
        });
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.supplyLabel.text == "Ready", 30), Errors);
        Assert.True(s.supplyButton.collider.enabled);
        Assert.Equal("2", Label(s.nosButton));

        scene.Main.SendMessage("ToggleSupply");
        PlayerLoop.Frame();
        var item = Find<SupplySupportItem>();
        Assert.NotNull(item);
        Assert.Equal(point.transform.position, item.transform.position);
        Assert.False(s.supplyButton.collider.enabled);
        long used = long.Parse(PlayerPrefs.GetString("supply_last_use"));
        Assert.True(Math.Abs(used - NetworkLobby.ServerTime) < 5000);

        // the player's car drives into it: ten NOS, the "+10" banner, and it is gone for the room
        item.SendMessage("OnCollisionEnter", new Collision { collider = s.PlayerCar.transform.Find("Body/carcolider").GetComponent<Collider>() });
        PlayerLoop.Frame();
        Assert.Equal("12", Label(s.nosButton));
        Assert.True(scene.Input.add10NosEffect.activeSelf);
        Assert.True(Find<SupplySupportItem>() == null);
        PlayerLoop.Run(2.2f);
        Assert.False(scene.Input.add10NosEffect.activeSelf);
        Assert.True(s.actions.Any(a => a is SupplyButtonAction));
        Assert.DoesNotContain(log, l => l.Contains("Supply"));    // its recorded action steps on without a fault
    }

    // Online, a launch press goes to every peer through an RPC (this one included) and pausing starts
    // no slow motion (it is offline only); an effect with no charge left does nothing.
    [Fact]
    public void PowerUps_OnlineLaunchGoesThroughAnRpc_NoSlowMotionOnline_NoEffectWithoutACharge()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        PlayerPrefs.SetInt("EFFECT", 1);
        PlayerPrefs.SetInt("ConsumedEffect", 1);
        InARoom();
        var scene = new RaceScene("Free Mode", main => { main.AddComponent<PhotonView>(); main.AddComponent<InitializeMultiplayerTimeTrialMode>(); });
        GameSession s = scene.Session;
        Assert.True(RunUntil(() => s.PlayerCar != null && s.gameStarted, 30), Errors);

        scene.Main.SendMessage("LaunchPress");
        PlayerLoop.Frame();
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "LaunchPress");
        Assert.Equal((RigidbodyConstraints)90, s.PlayerCar.rigidbody.constraints);
        scene.Main.SendMessage("LaunchRelease");
        PlayerLoop.Frame();
        Assert.Equal((RigidbodyConstraints)0, s.PlayerCar.rigidbody.constraints);

        scene.Main.SendMessage("PauseGame");                       // offline this would start slow motion
        PlayerLoop.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain(s.actions, a => a is SlowButtonAction);

        Assert.Equal("0", Label(s.effectsButton));
        scene.Main.SendMessage("EffectButtonClicked");
        PlayerLoop.Run(0.5f);
        Assert.Equal("0", Label(s.effectsButton));
        Assert.True(s.effectsButton.icon_d.enabled);
        Assert.False(s.effectsButton.icon_inuse.enabled);          // nothing played
    }
}
