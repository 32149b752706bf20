using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// J56 (joining as a watcher, from the leaderboard) and J58 (auto-restart, cycling maps, liking the winner)
// on the Photon stand-in; the scene-building helpers follow LobbyTests.
public class OnlineTests : GameTest
{
    public OnlineTests()
    {
        NetworkLobby.version = 1;
        NetworkLobby.UseWebRooms = false;
        NetworkLobby.isPro = false;
        NetworkLobby.Instance = null;
        NetworkLobby.guiState = string.Empty;
        GameManager.gameType = string.Empty;
        GameManager.roomType = string.Empty;
        GuiManager.gui_stack.Clear();
        ConfigFile.UserId = "g77";
    }

    public override void Dispose()
    {
        GuiManager.gui_stack.Clear();
        NetworkLobby.version = -1;
        NetworkLobby.isPro = false;
        GameManager.gameType = string.Empty;
        GameManager.roomType = string.Empty;
        base.Dispose();
    }

    static void SignIn()
    {
        GooglePlayGames.PlayGamesPlatform.LocalPlayerId = "g77";
        GooglePlayGames.PlayGamesPlatform.LocalPlayerName = "Driver";
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
    }

    // The garage's multiplayer objects: the managers, the lobby, the camera rig and the menu button.
    static PhotonStartMultiPlayer BuildGarage()
    {
        Object.Instantiate(Resources.Load("manager"));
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
        new GameObject("ShowAllRooms").AddComponent<PhotonShowAllRoomsButton>();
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

    static Hashtable RoomProps(string host, string track, bool playing = false)
    {
        return new Hashtable { ["playerName"] = host, ["gameTrack"] = track, ["version"] = 1.0, ["gameIsPlaying"] = playing, ["sessionIsBlocked"] = false };
    }

    static Hashtable Props(Hashtable h, params (string key, object value)[] more)
    {
        foreach (var (key, value) in more) h[key] = value;
        return h;
    }

    static bool Shown(string view) => Object.FindObjectsOfType<Transform>().Any(t => t.name == view);

    static PhotonHostIcon[] Rows() => GameObject.Find("photon_multiplayer_hosts").GetComponentsInChildren<PhotonHostIcon>();

    static void OpenLobby()
    {
        SignIn();
        PlayerPrefsWrapper.SetString("playerName", "Driver");
        new GameObject("InAppRecieptManager").AddComponent<InAppRecieptManager>();
        PhotonStartMultiPlayer button = BuildGarage();
        PlayerLoop.Frame();
        button.SendMessage("OnClick");
        Assert.True(RunUntil(() => Shown("photon_multiplayer_hosts")));
    }

    static UILabel Label(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.parent = parent.transform;
        return g.AddComponent<UILabel>();
    }

    [Fact]
    public void J56_JoinRoom_AsWatcherFromTheLobbyAndFromTheLeaderboard()
    {
        // Ali's race counts 8 of its 8 racers (Photon keeps places for watchers); Bob's is marked full.
        PhotonCloud.AddRemoteRoom("r-ali", 12, Props(RoomProps("Ali", "track1", true), ("PlayersCount", 8), ("MaxPlayers", 8)), 8);
        PhotonCloud.AddRemoteRoom("r-bob", 12, Props(RoomProps("Bob", "Marina", true), ("Full", true)), 3);
        OpenLobby();
        Assert.True(RunUntil(() => Rows().Count(r => r.hostLabel.text != "") == 2));

        // The leaderboard keeps the rooms the lobby listed.
        RoomInfo bobsRoom = PhotonNetwork.GetRoomList().Single(r => r.name == "r-bob");

        // The lobby row offers watching, and RoomJoiner joins as a watcher with the server's token.
        PhotonRoomGui ali = Rows().Single(r => r.hostLabel.text == "Ali").joinRoomButton;
        Assert.True(ali.watchMe.gameObject.activeSelf);
        Assert.False(ali.joinMe.gameObject.activeSelf);
        ali.SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        Assert.Equal("r-ali", PhotonNetwork.room.name);
        Assert.Equal(true, PhotonNetwork.player.customProperties["watcher"]);
        Assert.Equal(-1, PhotonNetwork.player.customProperties["score"]);
        string token = (string)PhotonNetwork.player.customProperties["SessionToken"];
        Assert.Equal("g77", Server.State.Tokens[token]);

        // From the leaderboard: a friend's row holds the join/watch button for the room he plays in.
        PhotonNetwork.player.customProperties.Remove("watcher");
        PhotonNetwork.player.customProperties.Remove("score");
        GameObject item = new GameObject("LeaderBoardItem");
        GameObject buttonObject = new GameObject("JoinWatch");
        buttonObject.transform.parent = item.transform;
        JoinWatchButton button = buttonObject.AddComponent<JoinWatchButton>();
        button.joinLabel = Label(buttonObject, "join");
        button.watchLabel = Label(buttonObject, "watch");
        button.SetRoom(bobsRoom);
        Assert.True(buttonObject.activeSelf);
        Assert.True(button.watchLabel.gameObject.activeSelf);
        Assert.False(button.joinLabel.gameObject.activeSelf);

        buttonObject.SendMessage("OnPress", true);
        buttonObject.SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "r-bob"));
        Assert.Equal("LeaderboardJoin", NetworkLobby.guiState);
        Assert.Equal(4, PhotonNetwork.room.playerCount);
        Assert.Equal(2, Server.RequestsTo("token_request_3.jsp").Count);
        Assert.Equal("car_landcruiser", PhotonNetwork.player.customProperties["CarID"]);
        Assert.Equal("g77", Server.State.Tokens[(string)PhotonNetwork.player.customProperties["SessionToken"]]);
        // Bob's race counts its players by Photon, 3 of 12: he joins to race, not to watch.
        Assert.Null(PhotonNetwork.player.customProperties["watcher"]);
    }

    static PhotonCreateGame OpenCreateGame()
    {
        new GameObject("CreateHost").AddComponent<PhotonCreateHostButton>().SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Object.FindObjectOfType<PhotonCreateGame>() != null));
        PlayerLoop.Frame();
        return Object.FindObjectOfType<PhotonCreateGame>();
    }

    static void Pick(UIGridSelected grid, string item) => grid.Selected = grid.transform.Find(item).gameObject;

    // The online track as its scene file holds it (as LobbyTests builds it), with the result screen's
    // like and restart buttons sending their messages to the session.
    static void BuildOnlineTrack()
    {
        var roots = new List<GameObject>();
        GameObject Root(string name) { var g = new GameObject(name); g.SetActive(false); roots.Add(g); return g; }
        Root("carSpawnPoint").transform.position = new Vector3(0, 0, 0);
        Root("coneSpawnPoint").transform.position = new Vector3(0, 0, 40);
        Root("cars");
        GameObject rig = Root("CameraRig");
        rig.AddComponent<InteriorSwitch>();
        rig.AddComponent<CamFixTo>();
        var control = rig.AddComponent<CameraControl>();
        var cam = new GameObject("MainCamera");
        cam.transform.parent = rig.transform;
        cam.AddComponent<Camera>();
        var look = cam.AddComponent<LookAtTheTarget>();
        GameObject guiRoot = Root("GUI");
        var gui = guiRoot.AddComponent<GUIManager>();
        Wire(gui);
        gui.restoreObjects = new GameObject[0];
        var xp = new GameObject("Xpcount"); xp.transform.parent = gui.xpAnimation.transform; xp.AddComponent<UILabel>();
        GameObject main = Root("MAIN");
        main.AddComponent<Rigidbody>();
        main.AddComponent<PhotonView>().viewID = 2;
        var input = main.AddComponent<RelayGUIInput>();
        main.AddComponent<CarMain>();
        main.AddComponent<InitializeFreeMode>().enabled = false;
        var time = main.AddComponent<InitializeTimeTrialMode>(); time.enabled = false;
        main.AddComponent<InitializeMultiplayerTimeTrialMode>().enabled = false;
        main.AddComponent<InstantiatePrefab>();
        var proxy = main.AddComponent<PlayMakerProxy>();
        var session = main.AddComponent<GameSession>();
        session.interiorCam = rig.GetComponent<InteriorSwitch>();
        session.cameraControl = control;
        session.smLookAt = look;
        session.mainCamera = cam;
        Wire(input);
        Wire(proxy);
        Wire(session);
        Wire(time);
        foreach (UIAnchor board in new[] { session.rankObject, session.rankObject2 })
        {
            RankBoard rank = board.gameObject.AddComponent<RankBoard>();
            Wire(rank);
            rank.rankRows = Enumerable.Range(1, 3).Select(i =>
            {
                var row = new GameObject("Row" + i);
                row.transform.parent = board.transform;
                RankItem item = row.AddComponent<RankItem>();
                Wire(item);
                return item;
            }).ToArray();
        }
        var like = session.resultLikeButton.AddComponent<UIButtonMessage>();
        like.target = main;
        like.functionName = "OnResultLike";
        var restart = session.restartButton.gameObject.AddComponent<UIButtonMessage>();
        restart.target = main;
        restart.functionName = "sendRestartGameRPC";
        foreach (var g in roots) g.SetActive(true);
    }

    static void Wire(MonoBehaviour owner, int depth = 0)
    {
        foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.GetValue(owner) as Object != null) continue;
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
            else Object.Destroy(child);
        }
    }

    static void Style(GameObject g)
    {
        g.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/style");
        g.AddComponent<Animation>();
        var label = new GameObject("Label"); label.transform.parent = g.transform; label.AddComponent<UILabel>();
        var pic = new GameObject("Texture"); pic.transform.parent = g.transform; pic.AddComponent<UITextureDynamic>();
    }

    // The master creates a room on Marina (maps cycling or not), Bob joins, and the race starts.
    static PhotonPlayer StartRace(bool cycleMaps)
    {
        Application.SceneLoading += level => { if (level == "Marina" || level == "track1") BuildOnlineTrack(); };
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();
        if (create.cycleMaps.isChecked != cycleMaps) create.cycleMaps.SendMessage("OnClick");
        Pick(create.arena, "Marina");
        create.SendMessage("OnApply");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        PhotonPlayer bob = PhotonCloud.AddRemotePlayer("Bob", new Hashtable { ["ID"] = "b42", ["bundle"] = "com.other.drift" });
        PlayerLoop.Run(1);
        Object.FindObjectOfType<PhotonStart>().SendMessage("OnPress", true);
        Assert.True(RunUntil(() => GameSession.instance != null && GameSession.instance.PlayerCar != null, 20));
        return bob;
    }

    [Fact]
    public void J58_RaceOnline_RoundEndsLoserLikesTheWinnerAndTheRoomMovesToTheNextMap()
    {
        PhotonPlayer bob = StartRace(cycleMaps: true);
        GameSession session = GameSession.instance;
        Assert.Equal("true", PhotonNetwork.room.customProperties["cycle_map"]);

        // Bob leads when the master's clock runs out.
        bob.SetCustomProperties(new Hashtable { ["score"] = 3 });
        PlayerLoop.Run(300);
        Assert.True(RunUntil(() => session.isGameOver, 10));
        Assert.Equal("Bob WINS!!!", session.winnerLabel.text);
        Assert.True(session.restartButton.gameObject.activeSelf);

        // The loser likes the winner: Bob is told, and the button goes.
        Assert.True(session.resultLikeButton.activeSelf);
        session.resultLikeButton.SendMessage("OnClick");
        Assert.False(session.resultLikeButton.activeSelf);
        var like = PhotonCloud.SentRPCs.Single(r => r.methodName == "IGotLike");
        Assert.Same(bob, like.target);
        Assert.Equal("Driver", like.parameters[0]);

        // The countdown runs out and everybody loads the next race track (the soccer arena is skipped).
        Assert.True(RunUntil(() => Application.loadedLevelName == "track1", 20));
        Assert.Equal("track1", PhotonNetwork.room.customProperties["gameTrack"]);
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "ResetMultiLevel" && (string)r.parameters[1] == "track1");
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "UpdateRestartCounter" && (int)r.parameters[0] == 0);
        Assert.True(RunUntil(() => GameSession.instance != null && GameSession.instance != session && GameSession.instance.PlayerCar != null, 20));
    }

    [Fact]
    public void RaceOnline_WithoutCyclingTheMastersRestartCutsTheCountdownAndReplaysTheTrackAndTheWinnerCannotLikeHimself()
    {
        PhotonPlayer bob = StartRace(cycleMaps: false);
        GameSession session = GameSession.instance;
        Assert.Equal("false", PhotonNetwork.room.customProperties["cycle_map"]);

        PhotonNetwork.player.SetCustomProperties(new Hashtable { ["score"] = 4 });
        bob.SetCustomProperties(new Hashtable { ["score"] = 2 });
        PlayerLoop.Run(300);
        Assert.True(RunUntil(() => session.isGameOver, 10));
        Assert.Equal("Driver WINS!!!", session.winnerLabel.text);
        Assert.False(session.resultLikeButton.activeSelf);

        // The master presses restart at once: the 10 s countdown is cut to 3 ticks (3-4 s).
        session.restartButton.SendMessage("OnClick");
        Assert.False(session.restartButton.gameObject.activeSelf);
        PlayerLoop.Run(2.5f);
        Assert.DoesNotContain(PhotonCloud.SentRPCs, r => r.methodName.StartsWith("ResetMultiLevel"));
        PlayerLoop.Run(2);
        var reset = PhotonCloud.SentRPCs.Single(r => r.methodName.StartsWith("ResetMultiLevel"));
        Assert.Equal("ResetMultiLevelFast", reset.methodName);
        Assert.Equal("Marina", reset.parameters[1]);
        Assert.Equal("Marina", PhotonNetwork.room.customProperties["gameTrack"]);
        Assert.Equal("Marina", Application.loadedLevelName);
        Assert.True(RunUntil(() => !session.isGameOver && session.gameStarted, 10));
        Assert.DoesNotContain(PhotonCloud.SentRPCs, r => r.methodName == "IGotLike");
    }
}

