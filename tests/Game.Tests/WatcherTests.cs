using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

// Job J39 (cameras), the rest: the spectator's screen (WatcherGui) and the launch camera (LaunchCam).
public class WatcherTests : GameTest
{
    // The online race scene as its scene file holds it (RaceScene): MAIN with its Photon
    // view and multiplayer mode, the GUI with the player's and the spectator's controls, and the camera
    // rig with Edy's cameras, the interior switch and, between rig and main camera, the launch camera
    // with its shake.
    static RaceScene OnlineRace(string gameMode) => new RaceScene(gameMode, main =>
    {
        new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby scene
    }, "watch", gameType: "multi player", launch: true, watcher: true);

    readonly List<string> log = new List<string>();

    public WatcherTests()
    {
        GameManager.IsFullReplay = false;
        Director.IsVisible = false;
        AdManager.IsAdsEnabled = false;
        // (the session's stunt readout throws while there is no player's car: the game's own fault, see README)
        Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception && !(st.Contains("GameSession.Update()") && GameSession.instance?.PlayerCar == null)) log.Add(c + "\n" + st); };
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

        var scene = OnlineRace("Drift Race");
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
        Assert.Equal(bob.name, NetworkRigidbody.Get(bob).transform.Find("NamePoint/PlayerName(Clone)/ppname").GetComponent<UILabel>().text);   // name tag over the car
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
        var scene = OnlineRace("Free Mode");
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
