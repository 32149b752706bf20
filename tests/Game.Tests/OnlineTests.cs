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
}

