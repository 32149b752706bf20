using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

// J56 (joining as a watcher, from the garage's and the in-race leaderboard) and J58 (auto-restart, cycling maps, liking the winner)
// on the Photon stand-in; the scene-building helpers are LobbyTest's (Scenes.cs).
public class OnlineTests : LobbyTest
{
    public OnlineTests()
    {
        NetworkLobby.guiState = string.Empty;
    }

    static Hashtable Props(Hashtable h, params (string key, object value)[] more)
    {
        foreach (var (key, value) in more) h[key] = value;
        return h;
    }

    [Fact]
    public void J56_JoinRoom_AsWatcherFromTheLobbyAndFromTheLeaderboard()
    {
        // Ali's race counts 8 of its 8 racers (Photon keeps places for watchers); Bob's is marked full.
        PhotonCloud.AddRemoteRoom("r-ali", 12, Props(RoomProps("Ali", "track1", playing: true), ("PlayersCount", 8), ("MaxPlayers", 8)), 8);
        PhotonCloud.AddRemoteRoom("r-bob", 12, Props(RoomProps("Bob", "Marina", playing: true), ("Full", true)), 3);
        Application.LoadLevel("MainmenuGarage");
        PlayerLoop.Frame();
        OpenLobby();
        Assert.True(RunUntil(() => Rows().Count(r => r.hostLabel.text != "") == 2));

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

        // Back to the rooms list, then the garage's leaderboard: Bob races in his room, so his row offers to join it.
        GameObject.Find("photon_multiplayer_menu/ShowAllRooms").SendMessage("OnPress", true);
        Assert.True(RunUntil(() => !PhotonNetwork.inRoom && Shown("photon_multiplayer_hosts")));
        Server.WithState(st => { var p = Server.GetPlayer("b42"); p.Name = "Bob"; p.Scores["score"] = 500; });
        var chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains(ChatManager.GlobalChannel)));
        new JoinTests.Friend("b42", "r-bob");
        new GameObject("LeaderboardButton").AddComponent<MultiplayerLeaderboard2>().SendMessage("OnClick");
        JoinWatchButton button = null;
        Assert.True(RunUntil(() => (button = Object.FindObjectsOfType<LeaderBoardItemIcon>().FirstOrDefault(r => r.CurrentProfileId == "b42" && r.joinWatchButton.gameObject.activeSelf)?.joinWatchButton) != null));
        Assert.True(button.watchLabel.gameObject.activeSelf);
        Assert.False(button.joinLabel.gameObject.activeSelf);

        button.SendMessage("OnPress", true);
        button.SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "r-bob"));
        Assert.Equal("LeaderboardJoin", NetworkLobby.guiState);
        Assert.Equal(4, PhotonNetwork.room.playerCount);
        Assert.Equal(2, Server.RequestsTo("token_request_3.jsp").Count);
        Assert.Equal("car_landcruiser", PhotonNetwork.player.customProperties["CarID"]);
        Assert.Equal("g77", Server.State.Tokens[(string)PhotonNetwork.player.customProperties["SessionToken"]]);
        // Bob's race counts its players by Photon, 3 of 12: he joins to race, not to watch.
        Assert.Null(PhotonNetwork.player.customProperties["watcher"]);
    }

    [Fact]
    public void J56_JoinRoom_FromTheInRaceBoardWithTheRaceScenesTokenManager()
    {
        // Rooms come from the game server (the in-race board lists no Photon rooms); Cem races on track1.
        NetworkLobby.UseWebRooms = true;
        PhotonCloud.AddRemoteRoom("r-cem", 12, RoomProps("Cem", "track1", playing: true), 3);
        StartRace(cycleMaps: false);
        Server.WithState(st => { var p = Server.GetPlayer("c55"); p.Name = "Cem"; p.Scores["score"] = 500; });
        var chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains(ChatManager.GlobalChannel)));
        new JoinTests.Friend("c55", "r-cem");

        new GameObject("LeaderboardButton").AddComponent<MultiplayerLeaderboard2>().SendMessage("OnClick");
        Assert.NotNull(GameObject.Find("DriftKingBoard_ingame"));
        JoinWatchButton button = null;
        Assert.True(RunUntil(() => (button = Object.FindObjectsOfType<LeaderBoardItemIcon>().FirstOrDefault(r => r.CurrentProfileId == "c55" && r.joinWatchButton.gameObject.activeSelf)?.joinWatchButton) != null));
        button.SendMessage("OnPress", true);
        button.SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "r-cem"));
        Assert.Single(Server.RequestsTo("token_request_3.jsp"));
        Assert.Equal("g77", Server.State.Tokens[(string)PhotonNetwork.player.customProperties["SessionToken"]]);
    }

    // The master creates a room on Marina (maps cycling or not), Bob joins, and the race starts.
    static PhotonPlayer StartRace(bool cycleMaps)
    {
        Application.SceneLoading += level => { if (level == "Marina" || level == "track1") BuildOnlineTrack(resultButtons: true); };
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();
        if (create.cycleMaps.isChecked != cycleMaps) create.cycleMaps.SendMessage("OnClick");
        Pick(create.arena, "Marina");
        create.transform.Find("Apply").SendMessage("OnClick");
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

