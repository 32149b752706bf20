using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Job J39 (cameras): the camera button, the nitro's camera, spectating other cars (ChangeTarget).
public class CameraTests : GameTest
{
    // The race scene as its scene file holds it (after ModesTests.RaceScene): MAIN, the GUI with its
    // spectate button and label, and the camera rig with Edy's cameras (0 follow, 1 look-at,
    // 2 fixed-to-car, 3 street), the interior switch, and on the main camera the nitro's BoostCamera.
    sealed class RaceScene
    {
        public GameObject Main, Rig, Gui, Cam;
        public GameSession Session;
        public RelayGUIInput Input;
        public CameraControl Control;
        public CamSmoothLookAtFromPos Chase;
        public GameObject CameraButton;

        public RaceScene(string gameMode, Action<GameObject> extra = null)
        {
            GameManager.gameType = "single player";
            GameManager.gameMode = gameMode;
            GameManager.gameDifficulty = "Easy";
            GameData.Enable = true;
            ConfigFile.UserId = "cams" + Guid.NewGuid().ToString("N").Substring(0, 8);

            var roots = new List<GameObject>();
            GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }

            Root("carSpawnPoint");
            Root("coneSpawnPoint").transform.position = new Vector3(0, 0, 40);

            Rig = Root("CameraRig");
            Control = Rig.AddComponent<CameraControl>();
            var follow = Rig.AddComponent<CamSmoothFollow>();
            Chase = Rig.AddComponent<CamSmoothLookAtFromPos>();
            var fixTo = Rig.AddComponent<CamFixTo>();
            var street = Rig.AddComponent<CamSmoothLookAtFromPosOverride>();
            Control.cameras = new Behaviour[] { follow, Chase, fixTo, street };
            Rig.AddComponent<InteriorSwitch>();
            Cam = new GameObject("MainCamera");
            Cam.transform.parent = Rig.transform;
            Cam.AddComponent<Camera>();
            var look = Cam.AddComponent<LookAtTheTarget>();
            var boost = Cam.AddComponent<BoostCamera>();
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
            gui.restoreObjects = new[] { new GameObject("Controls"), new GameObject("Hud") };

            Main = Root("MAIN");
            Input = Main.AddComponent<RelayGUIInput>();
            gui.ChangeTargetButton.rInput = Input;
            Main.AddComponent<CarMain>();
            var free = Main.AddComponent<InitializeFreeMode>(); free.enabled = false;
            var time = Main.AddComponent<InitializeTimeTrialMode>(); time.enabled = false;
            Main.AddComponent<InstantiatePrefab>();
            var proxy = Main.AddComponent<PlayMakerProxy>();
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

    readonly List<string> log = new List<string>();

    public CameraTests()
    {
        GameManager.IsFullReplay = false;
        Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) log.Add(c + "\n" + st); };
    }

    string Errors => string.Join("\n---\n", log.Distinct().TakeLast(8));

    // Joins a room of its own as its master, as the lobby leaves the player before a race.
    void InARoom()
    {
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connected));
        PhotonNetwork.CreateRoom("room1", true, true, 4, new Hashtable { ["RoomType"] = "Free" }, new string[0]);   // a hangout
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
    }

    static bool On(Behaviour b) => b.enabled;

    [Fact]
    public void J39_Cameras_ButtonCyclesNitroPullsBackSpectateFollowsOtherCars()
    {
        PlayerPrefs.SetInt("NOS", 1);
        PlayerPrefs.SetInt("ConsumedNos", 0);
        InARoom();
        var scene = new RaceScene("Free Mode", main =>
        {
            main.AddComponent<PhotonView>();
            main.AddComponent<InitializeMultiplayerTimeTrialMode>();
            new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby scene
        });
        GameSession s = scene.Session;
        CameraControl control = scene.Control;
        Assert.True(RunUntil(() => s.gameStarted && s.PlayerCar != null && control.Target == s.PlayerCar.transform, 30), Errors);

        // the intro hands the camera to the player's car, on the default camera
        Assert.Equal(s.PlayerCar.transform, control.Target);
        Assert.Equal(0, control.m_currCamera);
        Assert.Equal(new[] { true, false, false, false }, control.cameras.Select(On));

        // the camera button (NGUI button message to the camera rig) goes to the next camera
        GameObject button = scene.CameraButton;
        Assert.True(button.activeInHierarchy);
        button.SendMessage("OnClick");
        Assert.Equal(1, control.m_currCamera);
        Assert.Equal(new[] { false, true, false, false }, control.cameras.Select(On));
        button.SendMessage("OnClick");
        Assert.Equal(new[] { false, false, true, false }, control.cameras.Select(On));

        // the nitro pulls the camera back while it burns and lets it return
        scene.Main.SendMessage("NosButtonClicked");
        PlayerLoop.Run(0.5f);
        float early = scene.Cam.transform.localPosition.z;
        PlayerLoop.Run(1.45f);                               // the tank runs dry after 2 s: full pull
        Assert.InRange(early, -0.3f, -0.05f);
        Assert.InRange(scene.Cam.transform.localPosition.z, -0.6f, -0.5f);
        PlayerLoop.Run(5f);
        Assert.Equal(0f, scene.Cam.transform.localPosition.z, 3);

        // spectate: the button cycles the chase camera over the other players' cars, then back
        PhotonPlayer bob = PhotonCloud.AddRemotePlayer("Bob");
        PhotonPlayer cem = PhotonCloud.AddRemotePlayer("Cem");
        PhotonView main = scene.Main.GetComponent<PhotonView>();
        foreach (var (p, x) in new[] { (bob, -3), (cem, 3) })
            PhotonCloud.ReceiveRPC(main, "CreateRemoteCar", p, "LandCruiser", p.ID * PhotonNetwork.MAX_VIEW_IDS + 1, new Vector3(x, 0, 0), Vector3.forward, p.name, "us", "", "", "", "", "", "");
        Assert.True(RunUntil(() => NetworkRigidbody.Get(bob) != null && NetworkRigidbody.Get(cem) != null));
        ChangeTarget spectate = GUIManager.instance.ChangeTargetButton;
        Assert.True(spectate.gameObject.activeInHierarchy);   // shown after the Go in a hangout
        UILabel name = spectate.targetName;
        button.SendMessage("OnClick");                       // street camera (3) first
        Assert.Equal(3, control.m_currCamera);
        var order = UnityEngine.Object.FindObjectsOfType<NetworkRigidbody>().Where(c => c.gameObject != s.PlayerCar).ToArray();
        spectate.SendMessage("OnClick");
        Assert.Equal(order[0].transform, scene.Chase.target);
        Assert.Equal(CamSelection.CHASE_CAM, control.m_currCamera);
        Assert.Equal(order[0].owner.name, name.text);
        spectate.SendMessage("OnClick");
        Assert.Equal(order[1].transform, scene.Chase.target);
        Assert.Equal(order[1].owner.name, name.text);
        spectate.SendMessage("OnClick");                     // after the last: no target, and the
        PlayerLoop.Frame();                                  // next frame the street camera
        Assert.Null(scene.Chase.target);
        Assert.Equal("", name.text);
        Assert.Equal(CamSelection.STREET_CAM, control.m_currCamera);

        // a watched car that leaves the room: the label clears and the street camera takes over
        spectate.SendMessage("OnClick");
        Assert.Equal(CamSelection.CHASE_CAM, control.m_currCamera);
        PhotonCloud.RemovePlayer(order[0].owner);
        Assert.True(RunUntil(() => NetworkRigidbody.Get(order[0].owner) == null));
        PlayerLoop.Frame();
        Assert.Equal("", name.text);
        Assert.Equal(CamSelection.STREET_CAM, control.m_currCamera);
        Assert.Empty(log.Where(l => l.Contains("ChangeTarget")));
    }
}
