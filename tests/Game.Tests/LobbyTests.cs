/*
 * Tests for the Photon lobby, room creation and joining, the room's players list and an online
 * race. Each test first adds remote rooms or players to PhotonCloud and game-server state to
 * Server. It then drives the real UI components with SendMessage and pumps frames through
 * PlayerLoop or RunUntil until the expected state appears. Afterwards it checks the Photon room
 * and player properties, the RPCs and stream packets PhotonCloud recorded, and the requests Server
 * logged. SignIn, OpenLobby, BuildGarage, Rows and RoomProps come from the LobbyTest base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Lets a room's property table be extended inline, as in RoomProps(...).With("room_password",
/// "pw1"), because With returns the same table it changed.
/// </summary>
static class HashtableExtensions
{
    /// <summary>
    /// Uses the indexer rather than Add, so an existing key is overwritten instead of throwing.
    /// </summary>
    public static Hashtable With(this Hashtable h, string key, object value) { h[key] = value; return h; }
}

// J54-J58: the Photon lobby, creating and joining rooms, the room itself and racing online.
public class LobbyTests : LobbyTest
{
    /// <summary>
    /// Sort trace for this test, assuming the third RoomProps argument is the room's version. The
    /// version-1 rooms are Ali (2/8), Cem (8/8) and Dan (5/8, blocked); the version-2 rooms are Bob
    /// (1/8) and Eve (3/8). The version-1 rooms with places come first, fullest first: Dan then
    /// Ali. Full Cem follows, then Eve and Bob. With four visible rows, Bob is the room left out.
    /// </summary>
    [Fact]
    public void J54_Lobby_ListsRoomsSortedAndFilteredShowingOnlyJoinableOnes()
    {
        SignIn();
        PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", 1), 2);
        PhotonCloud.AddRemoteRoom("r-bob", 8, RoomProps("Bob", "Desert", 2), 1);
        PhotonCloud.AddRemoteRoom("r-cem", 8, RoomProps("Cem", "Marina", 1), 8);
        PhotonCloud.AddRemoteRoom("r-dan", 8, RoomProps("Dan", "track1", 1, blocked: true), 5);
        PhotonCloud.AddRemoteRoom("r-eve", 8, RoomProps("Eve", "Desert", 2), 3);
        PhotonStartMultiPlayer button = BuildGarage();
        PlayerLoop.Frame();

        button.SendMessage("OnClick");
        // Waits for the hosts list to exist and for row 1 to have text, because rows are filled a
        // frame or more after the lobby is joined.
        Assert.True(RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null && Rows()[1].hostLabel.text != ""));

        PhotonHostIcon[] rows = Rows();
        Assert.Equal(ClientState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
        // The count covers all five rooms, even though only four rows show rooms.
        Assert.Equal("5", GameObject.Find("ServersCount").GetComponent<UILabel>().text);
        // Own version first, rooms with places before full ones, the fullest first; the first row stays empty.
        Assert.Equal(new[] { "Dan", "Ali", "Cem", "Eve" }, rows.Skip(1).Select(r => r.hostLabel.text).ToArray());
        // Row 1 is Dan's room: 5 players of 8. A blocked room still shows its count.
        Assert.Equal("5/8", rows[1].playersLabel.text);
        // Only Ali's room can be joined: Dan's is blocked, Cem's full, Eve's (as Bob's) of a newer version.
        Assert.Equal(new[] { false, false, true, false, false }, rows.Select(r => r.joinRoomButton.gameObject.activeSelf).ToArray());
        // Rows()[4] is Eve's row. Its newClient marker is on because her room's version (2) is
        // above the player's own.
        Assert.True(rows[4].newClient.activeSelf);

        // Five rooms, four rows: a finger pushes a row (on its join button) up a cell and the fifth room comes into view.
        GameObject touched = rows[2].joinRoomButton.gameObject;
        // The press, the drag and the release all go to a join button, so the drag must still
        // scroll the list. It moves 51 units of 1 up.
        touched.SendMessage("OnPress", true);
        for (int px = 0; px < 51; px++) touched.SendMessage("OnDrag", new Vector2(0f, 1f));
        touched.SendMessage("OnPress", false);
        // After the drag the list is shifted by exactly one room: Dan has scrolled out and Bob,
        // last in the sort order, now fills row 4.
        Assert.Equal(new[] { "Ali", "Cem", "Eve", "Bob" }, Rows().Skip(1).Select(r => r.hostLabel.text).ToArray());

        // The player types a filter into the list's input and submits it.
        Object.FindObjectOfType<HostsFilter>().SendMessage("OnInput", "marina\n");
        // The lower-case "marina" matches Cem's "Marina" track, so the count drops to 1. The
        // trailing newline is what submits the input.
        Assert.Equal("1", GameObject.Find("ServersCount").GetComponent<UILabel>().text);
        Assert.Equal("Cem", Rows()[1].hostLabel.text);
        // Rows past the matches keep no room, so their join buttons have nothing to join.
        Assert.Null(Rows()[2].joinRoomButton.room);
    }

    /// <summary>
    /// With web rooms on, the list comes from the rooms the game server keeps rather than from the
    /// Photon lobby. The counts and the block flag must still reach the rows.
    /// </summary>
    [Fact]
    public void Lobby_WithWebRooms_ListsTheRoomsTheGameServerKeeps()
    {
        NetworkLobby.UseWebRooms = true;   // the config's UseWebRooms "true", as NetworkChecker reads it
        SignIn();
        PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", 1), 2);
        PhotonCloud.AddRemoteRoom("r-cem", 8, RoomProps("Cem", "Marina", 1), 8);
        // The block is set through SetCustomProperties after the room is added, not in RoomProps.
        // This checks that a property set later on the room is forwarded to the list.
        PhotonCloud.AddRemoteRoom("r-bob", 8, RoomProps("Bob", "Desert", 1), 1).SetCustomProperties(new Hashtable { ["sessionIsBlocked"] = true }, null, true);
        PhotonStartMultiPlayer button = BuildGarage();
        PlayerLoop.Frame();

        button.SendMessage("OnClick");
        Assert.True(RunUntil(() => GameObject.Find("photon_multiplayer_hosts") != null && Rows()[1].hostLabel.text != ""));
        PhotonHostIcon[] rows = Rows();
        // Take(3) because only three rooms exist; row 0 stays empty as in the Photon lobby.
        Assert.Equal(new[] { "Ali", "Bob", "Cem" }, rows.Skip(1).Take(3).Select(r => r.hostLabel.text).ToArray());
        Assert.Equal(new[] { "2/8", "1/8", "8/8" }, rows.Skip(1).Take(3).Select(r => r.playersLabel.text).ToArray());
        // Bob blocked his room (a property the room forwards) and Cem's is full: only Ali's can be joined.
        Assert.Equal(new[] { true, false, false }, rows.Skip(1).Take(3).Select(r => r.joinRoomButton.gameObject.activeSelf).ToArray());
    }

    /// <summary>
    /// Both refusals happen before any Photon connection, so the multiplayer menu never opens.
    /// </summary>
    [Fact]
    public void Lobby_IsRefusedOfflineOrUnsigned()
    {
        PhotonStartMultiPlayer button = BuildGarage();
        PlayerLoop.Frame();

        // Offline: the config never gave a version.
        NetworkLobby.version = -1;
        SignIn();
        button.SendMessage("OnClick");
        PlayerLoop.Frame();
        // ShownLabel returns the shown message's key, here the offline notice.
        Assert.Equal("FriendsAreNotAvailableInOffline", ShownLabel());
        Assert.Null(GameObject.Find("photon_multiplayer_menu"));

        // Online but not signed in: asked to sign in.
        NetworkLobby.version = 1;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        // The splash's NetworkChecker stays on in the garage; it booted there already.
        new GameObject("NetworkChecker").AddComponent<NetworkChecker>().enabled = false;
        button.SendMessage("OnClick");
        PlayerLoop.Frame();
        Assert.Contains(Object.FindObjectsOfType<Message>(), m => m.name == "Messages/YouMustSignIn");
        Assert.Null(GameObject.Find("photon_multiplayer_menu"));
        // Not signed in means no Photon connection is attempted at all.
        Assert.False(PhotonNetwork.connected);
    }

    /// <summary>
    /// Creates a password room on Marina and checks the properties the new room carries. The player
    /// who creates the room becomes its master.
    /// </summary>
    [Fact]
    public void J55_CreateRoom_PrivateRoomOnChosenTrackOpensThePlayersList()
    {
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();

        // Turning the private option on makes the password input's parent visible; the next line
        // asserts this.
        create.privateGame.SendMessage("OnClick");
        Assert.True(create.password.transform.parent.gameObject.activeSelf);
        create.password.SendMessage("OnInput", "abc");
        Pick(create.arena, "Marina");
        create.transform.Find("Apply").SendMessage("OnClick");

        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        Room room = PhotonNetwork.room;
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Marina", room.customProperties["gameTrack"]);
        Assert.Equal("abc", room.customProperties["room_password"]);
        Assert.Equal("Driver", room.customProperties["playerName"]);
        // The version is stored as a double, so comparing it with the int 1 would fail.
        Assert.Equal(1.0, room.customProperties["version"]);
        // Creating the room also saves a gameTime of 420 to the player prefs.
        Assert.Equal(420, PlayerPrefsWrapper.GetInt("gameTime", 0));
        // A null second argument asks only whether the room itself carries a password.
        Assert.True(NetworkLobby.IsRoomPasswordProtected(room, null));
    }

    /// <summary>
    /// The first tap on a track only selects it; a second tap on the selected track applies the
    /// form.
    /// </summary>
    [Fact]
    public void CreateRoom_ASecondTapOnTheChosenTrackCreatesTheRoomOnIt()
    {
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();
        GameObject desert = create.arena.transform.Find("Desert").gameObject;

        desert.SendMessage("OnClick");
        // A full second of frames after the first tap proves that selecting alone never creates a
        // room.
        PlayerLoop.Run(1);
        Assert.Same(desert, create.arena.Selected);
        Assert.False(PhotonNetwork.inRoom);
        desert.SendMessage("OnClick");

        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        Assert.Equal("Desert", PhotonNetwork.room.customProperties["gameTrack"]);
    }

    [Fact]
    public void CreateRoom_RefusesShortPasswordAndSoccerWithoutTheArenaWhichTheUnpaidStoreNeverGrants()
    {
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();

        create.privateGame.SendMessage("OnClick");
        // " ab " is refused as a wrong length. No room is created and the form stays open for the
        // next attempt.
        create.password.SendMessage("OnInput", " ab ");
        Pick(create.arena, "Marina");
        create.transform.Find("Apply").SendMessage("OnClick");
        PlayerLoop.Run(1);
        Assert.Contains(Object.FindObjectsOfType<Message>(), m => m.name == "Messages/WrongPassLength");
        Assert.False(PhotonNetwork.inRoom);

        // Clicking privateGame again turns the private option back off. The next Apply is then
        // judged only on the soccer arena.
        create.privateGame.SendMessage("OnClick");
        Pick(create.arena, "SoccerDrift");
        create.transform.Find("Apply").SendMessage("OnClick");
        PlayerLoop.Frame();
        BuyArena buy = Object.FindObjectOfType<BuyArena>();
        Assert.True(buy.locked.activeSelf);
        buy.SendMessage("OnBuy");
        PlayerLoop.Run(3);
        Assert.False(ToggleUnlockButton.SoccerArena);
        // The arena is still not owned, so no room exists and the gameTrack pref was never
        // written.
        Assert.Null(Object.FindObjectOfType<BuyArena>());   // the info page closes on the tap
        Assert.False(PhotonNetwork.inRoom);
        Assert.Empty(PhotonNetwork.GetRoomList());
        Assert.Null(PlayerPrefsWrapper.GetString("gameTrack", null));

        // Once the store takes the payment and the server knows it, the arena is owned and the soccer room is created.
        Server.WithState(st => Server.GetPlayer("g77").Receipts.Add(new GameServer.Receipt { ProductID = InAppProducts.SoccerArenaInApp, Status = 1, Message = "Verified" }));
        Prime31.GoogleIAB.TestMarkPaid(InAppProducts.SoccerArenaInApp);
        create.transform.Find("Apply").SendMessage("OnClick");
        PlayerLoop.Frame();
        // The reopened BuyArena page now unlocks the arena, and the pending soccer room is
        // created.
        Object.FindObjectOfType<BuyArena>().SendMessage("OnBuy");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        Assert.True(ToggleUnlockButton.SoccerArena);
        Assert.Equal("Soccer", PhotonNetwork.room.customProperties["RoomType"]);
    }


    /// <summary>
    /// Skips the empty rows by requiring a room. Single throws if the host has no row or has two.
    /// </summary>
    static PhotonHostIcon IconOf(string host) => Rows().Single(r => r.hostLabel.text == host && r.joinRoomButton.room != null);

    /// <summary>
    /// The join button of the host's row is the component that handles the row's OnClick.
    /// </summary>
    static PhotonRoomGui RowOf(string host) => IconOf(host).joinRoomButton;

    /// <summary>
    /// Returns null when the message is not shown; throws if two messages with that name are open.
    /// </summary>
    static Message ShownMessage(string name) => Object.FindObjectsOfType<Message>().SingleOrDefault(m => m.name == "Messages/" + name);

    // The text of the label message GuiManager shows (each Messages/<name> label view says its name).
    static string ShownLabel() => GameObject.Find("label")?.GetComponent<UILabel>().text;

    /// <summary>
    /// Joins a password room. The join gets a session token from the game server, and that token
    /// maps back to the player's ID.
    /// </summary>
    [Fact]
    public void J56_JoinRoom_PrivateRoomWithItsPasswordJoinsWithTheServersToken()
    {
        PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", 1).With("room_password", "pw1"), 2);
        OpenLobby();
        Assert.True(RunUntil(() => Rows()[1].hostLabel.text == "Ali"));

        RowOf("Ali").SendMessage("OnClick");
        Message prompt = ShownMessage("EnterPassword");
        prompt.Inputs[0].Text = "pw1";
        prompt.Buttons[0].SendMessage("OnPress", true);

        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        Assert.Equal("r-ali", PhotonNetwork.room.name);
        // Ali's room had 2 players; joining makes 3.
        Assert.Equal(3, PhotonNetwork.room.playerCount);
        // Exactly one token request is made per join, carrying the user ID and the selected car.
        var request = Server.RequestsTo("token_request_3.jsp").Single();
        Assert.Equal("g77", request.Field("userID"));
        Assert.Equal("car_landcruiser", request.Field("car"));
        string token = (string)PhotonNetwork.player.customProperties["SessionToken"];
        Assert.Equal("g77", Server.State.Tokens[token]);
        Assert.Equal("car_landcruiser", PhotonNetwork.player.customProperties["CarID"]);
        // The player joined as a racer, not as a watcher.
        Assert.Null(PhotonNetwork.player.customProperties["watcher"]);
    }


    // A row click goes through RoomJoiner; returns the label message it showed.
    string Click(string host)
    {
        // Destroys any earlier label first, so a stale message from the previous click cannot be
        // returned. The result is null when the click showed no label.
        Object.DestroyImmediate(GameObject.Find("label"));
        RowOf(host).SendMessage("OnClick");
        PlayerLoop.Frame();
        return ShownLabel();
    }

    [Fact]
    public void JoinRoom_RefusesWrongPasswordChangedRoomsSoccerWithoutArenaAndAnInvalidCar()
    {
        PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", 1).With("room_password", "pw1"), 2);
        // Cem's room has a limit of 3 and 1 player, so two more players make it full.
        Room cem = PhotonCloud.AddRemoteRoom("r-cem", 3, RoomProps("Cem", "Marina", 1), 1);
        PhotonCloud.AddRemoteRoom("r-gus", 6, RoomProps("Gus", "SoccerDrift", 1).With("RoomType", "Soccer"), 1);
        PhotonCloud.AddRemoteRoom("r-dan", 4, RoomProps("Dan", "Desert", 1), 1);
        OpenLobby();
        Assert.True(RunUntil(() => Rows().Skip(1).All(r => r.hostLabel.text != "")));

        RowOf("Ali").SendMessage("OnClick");
        Message prompt = ShownMessage("EnterPassword");
        prompt.Inputs[0].Text = "pw2";
        prompt.Buttons[0].SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.NotNull(ShownMessage("WrongPassMessage"));

        // The room changed after the list was drawn: the joiner checks again.
        cem.customProperties["version"] = 2.0;
        Assert.Equal("UpdateToJoin", Click("Cem"));
        cem.customProperties["version"] = 0.5;
        Assert.Equal("GameIsOldVersion", Click("Cem"));
        cem.customProperties["version"] = 1.0;
        cem.customProperties["sessionIsBlocked"] = true;
        Assert.Equal("LessThanTwoMinutesLeft", Click("Cem"));
        cem.customProperties["sessionIsBlocked"] = false;
        // 1 player plus Dee and Eve is 3, equal to the room's limit of 3.
        PhotonCloud.AddRemotePlayer("Dee", null, cem);
        PhotonCloud.AddRemotePlayer("Eve", null, cem);
        Assert.Equal("RoomIsFull", Click("Cem"));

        // A soccer room offers the arena instead of joining; the unpaid store leaves it locked.
        Assert.False(IconOf("Gus").joinRoomButton.gameObject.activeSelf);
        Assert.True(IconOf("Gus").buy.activeSelf);
        // The row's BuyArena opens the store purchase. The store is unpaid, so the row keeps its
        // buy button and stays unjoinable.
        IconOf("Gus").SendMessage("BuyArena");
        PlayerLoop.Run(3);
        Assert.False(ToggleUnlockButton.SoccerArena);
        Assert.True(IconOf("Gus").buy.activeSelf);
        Assert.False(IconOf("Gus").joinRoomButton.gameObject.activeSelf);

        // The server refuses the selected car's receipt: no token, no join.
        Server.WithState(st => Server.GetPlayer("g77").Receipts.Add(new GameServer.Receipt { ProductID = "car_landcruiser", Status = 2, Message = "Canceled Or Refunded" }));
        RowOf("Dan").SendMessage("OnClick");
        Assert.True(RunUntil(() => ShownLabel() == "DriftOnlineIsNotAvailableForBadToken"));
        PlayerLoop.Run(1);
        Assert.False(PhotonNetwork.inRoom);
        // Single confirms that only Dan's click reached the token service; every refusal before it
        // was decided locally.
        Assert.Equal("car_landcruiser", Server.RequestsTo("token_request_3.jsp").Single().Field("car"));
    }


    // The player creates a room on Marina from the lobby and ends up in its players list as master.
    void CreateRoom()
    {
        OpenLobby();
        PhotonCreateGame create = OpenCreateGame();
        Pick(create.arena, "Marina");
        create.transform.Find("Apply").SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Player rows are named after the player, so the name finds exactly one row.
    /// </summary>
    static PhotonPlayerInformation PlayerRow(string name) => Object.FindObjectsOfType<PhotonPlayerInformation>().Single(r => r.name == name);

    /// <summary>
    /// FindObjectsOfType returns only active objects, so a match means an object with that name is
    /// active.
    /// </summary>
    static bool Active(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);

    [Fact]
    public void J57_InRoom_MasterSeesPlayersWithPingsChangesOptionsKicksAndStarts()
    {
        CreateRoom();
        PhotonPlayer bob = PhotonCloud.AddRemotePlayer("Bob");
        // The RPC is sent by Bob and carries his player, name and ping of 80, which the master
        // shows on his row.
        PhotonCloud.ReceiveRPC(NetworkLobby.Instance.photonView, "setPlayerPing", bob, bob, "Bob", 80);
        PlayerLoop.Run(3);

        Assert.Equal(2, Object.FindObjectsOfType<PhotonPlayerInformation>().Length);
        // The master's own ping is 30. The SentRPCs check below shows the same value was broadcast
        // to the others.
        Assert.Equal("30", PlayerRow("Driver").GetComponent<PhotonUpdatePlayerIcon>().pingLabel.TextKey);
        Assert.Equal("80", PlayerRow("Bob").GetComponent<PhotonUpdatePlayerIcon>().pingLabel.TextKey);
        Assert.True(PlayerRow("Driver").isServer);
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "setPlayerPing" && (int)r.parameters[2] == 30);
        PhotonStart start = Object.FindObjectOfType<PhotonStart>();
        Assert.True(start.transform.Find("Start").gameObject.activeSelf);
        Assert.False(start.transform.Find("Ready").gameObject.activeSelf);

        // Room options: pro mode and the player limit.
        ProModeButton pro = Object.FindObjectOfType<ProModeButton>();
        Assert.True(pro.label.gameObject.activeSelf);
        pro.SendMessage("OnClick");
        Assert.Equal(true, PhotonNetwork.room.customProperties["proMode"]);
        multiplayer_changeMaxPlayers maxPlayers = Object.FindObjectOfType<multiplayer_changeMaxPlayers>();
        maxPlayers.SendMessage("OnClick");
        // One click sets the room's MaxPlayers property to 6; the change shows up a frame or more
        // later.
        Assert.True(RunUntil(() => Equals(6, PhotonNetwork.room.customProperties["MaxPlayers"])));

        // Kick: only on the others' rows.
        Assert.False(PlayerRow("Driver").GetComponentsInChildren<PhotonCickPlayer>(true).Single().gameObject.activeSelf);
        // Kicking Bob closes his connection, leaving the master alone in the room.
        PlayerRow("Bob").GetComponentInChildren<PhotonCickPlayer>().SendMessage("OnPress", true);
        PlayerLoop.Run(3);
        Assert.Equal(1, PhotonNetwork.room.playerCount);
        Assert.Single(Object.FindObjectsOfType<PhotonPlayerInformation>());

        // Start: the room is marked playing, everyone is told to load the track, and it loads.
        start.SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Application.loadedLevelName == "Marina"));
        Assert.Equal(true, PhotonNetwork.room.customProperties["gameIsPlaying"]);
        Assert.Contains(PhotonCloud.SentRPCs, r => r.methodName == "StartGameRPC" && (string)r.parameters[0] == "Marina");
        // The message queue must be running again after the track loads, or the race's RPCs would
        // not be delivered.
        Assert.True(PhotonNetwork.isMessageQueueRunning);
    }

    [Fact]
    public void InRoom_OnlyTheMasterChangesOptionsKicksAndStarts()
    {
        Room ali = PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", 1).With("MaxPlayers", 8), 2);
        OpenLobby();
        Assert.True(RunUntil(() => Rows().Any(r => r.hostLabel.text == "Ali")));
        RowOf("Ali").SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && Shown("photon_multiplayer_players")));
        PlayerLoop.Run(3);
        // The pref is set to 8 so that the later check shows the non-master's click left it
        // unchanged.
        PlayerPrefsWrapper.SetInt("multiplayerMaxPlayers", 8);

        Assert.False(PhotonNetwork.isMasterClient);
        PhotonStart start = Object.FindObjectOfType<PhotonStart>();
        Assert.True(start.transform.Find("Ready").gameObject.activeSelf);
        Assert.False(start.transform.Find("Start").gameObject.activeSelf);
        ProModeButton pro = Object.FindObjectOfType<ProModeButton>();
        Assert.False(pro.label.gameObject.activeSelf);
        pro.SendMessage("OnClick");
        Assert.Null(PhotonNetwork.room.customProperties["proMode"]);
        Object.FindObjectOfType<multiplayer_changeMaxPlayers>().SendMessage("OnClick");
        Assert.Equal(8, PlayerPrefsWrapper.GetInt("multiplayerMaxPlayers", 0));
        // Fails if any kick button exists at all. A non-master sees none, not even on the master's
        // row.
        Assert.All(Object.FindObjectsOfType<PhotonCickPlayer>(), k => Assert.Fail("a kick button is shown to " + k.transform.parent.name));
        PhotonPlayer host = PhotonNetwork.masterClient;
        // Photon refuses CloseConnection from a non-master, so the room keeps its 3 players.
        Assert.False(PhotonNetwork.CloseConnection(host));
        Assert.Equal(3, PhotonNetwork.room.playerCount);

        // Ready: a player who is not the master only marks itself ready.
        start.SendMessage("OnPress", true);
        PlayerLoop.Run(1);
        Assert.Equal(true, PhotonNetwork.player.customProperties["readyToStart"]);
        Assert.DoesNotContain(PhotonCloud.SentRPCs, r => r.methodName == "StartGameRPC");
        Assert.NotEqual("track1", Application.loadedLevelName);

        // The master leaves: the remaining ready players' new master starts the game.
        PhotonCloud.RemovePlayer(host);
        // After the host leaves, one remote player remains. Removing that player too leaves the
        // local, ready player as master, who then starts the game on track1.
        PhotonCloud.RemovePlayer(PhotonNetwork.playerList.First(p => !p.isLocal));
        Assert.True(RunUntil(() => Application.loadedLevelName == "track1"));
        Assert.True(PhotonNetwork.isMasterClient);
    }

    [Fact]
    public void J58_RaceOnline_CarsAreSyncedRPCsArriveAndTheBoardRanksPlayers()
    {
        // Hooks the scene load so that Marina gets the online track objects when the master
        // starts. The hook must be registered before the start.
        Application.SceneLoading += level => { if (level == "Marina") BuildOnlineTrack(); };
        CreateRoom();
        PhotonPlayer bob = PhotonCloud.AddRemotePlayer("Bob");
        PlayerLoop.Run(1);
        Object.FindObjectOfType<PhotonStart>().SendMessage("OnPress", true);
        Assert.True(RunUntil(() => GameSession.instance != null && GameSession.instance.PlayerCar != null, 20));
        GameSession session = GameSession.instance;
        PhotonView main = session.GetComponent<PhotonView>();

        // My car: a view of mine, announced to the others, its state written at PUN's send rate.
        NetworkRigidbody mine = session.PlayerCar.GetComponent<NetworkRigidbody>();
        Assert.True(mine.photonView.isMine);
        // CreateRemoteCar's second parameter is the car's view ID, so this finds the announcement
        // of this car.
        Assert.True(RunUntil(() => PhotonCloud.SentRPCs.Any(r => r.methodName == "CreateRemoteCar" && (int)r.parameters[1] == mine.photonView.viewID)));
        mine.transform.position = new Vector3(3, 0, 60);
        mine.rigidbody.velocity = new Vector3(0, 0, 10);
        // 0.2 seconds gives PUN's send rate time to write at least one packet for the car.
        PlayerLoop.Run(0.2f);
        object[] packet = PhotonCloud.Written[mine.photonView.viewID];
        Assert.Equal(new Vector3(3, 0, 60), (Vector3)packet[0]);
        // The packet's first item is the position, and the packet has 8 items in all.
        Assert.Equal(8, packet.Length);

        // Bob's car arrives by his RPC; a packet from him moves the replica by dead reckoning.
        int bobCarId = bob.ID * PhotonNetwork.MAX_VIEW_IDS + 1;
        PhotonCloud.ReceiveRPC(main, "CreateRemoteCar", bob, "LandCruiser", bobCarId, new Vector3(-3, 0, 0), Vector3.forward, "Bob", "us", "", "", "", "", "", "");
        Assert.True(RunUntil(() => NetworkRigidbody.Get(bob) != null));
        NetworkRigidbody bobs = NetworkRigidbody.Get(bob);
        Assert.False(bobs.photonView.isMine);
        Assert.Equal(bobCarId, bobs.photonView.viewID);
        // Feeds the local car's packet (z 60, moving at 10 forward) to Bob's replica, which starts
        // at z 0. After a second the replica has been moved past 55.
        PhotonCloud.FeedStream(bobs.photonView, packet);
        PlayerLoop.Run(1);
        Assert.True(bobs.transform.position.z > 55, "replica at " + bobs.transform.position);
        // Three more seconds without packets must not remove the replica.
        PlayerLoop.Run(3);
        Assert.NotNull(NetworkRigidbody.Get(bob));

        // RPCs reach their methods: Bob teleports his car.
        PhotonCloud.ReceiveRPC(bobs.photonView, "teleportRPC", bob, new Vector3(-3, 0, 5), Quaternion.identity);
        Assert.Equal(new Vector3(-3, 0, 5), bobs.transform.position);

        // Bob takes a cone: his score rises and the board puts him first.
        bob.SetCustomProperties(new Hashtable { ["score"] = 1 });
        PhotonCloud.ReceiveRPC(main, "ConeCollectedBy", bob, bob);
        PlayerLoop.Frame();
        RankItem[] rows = session.rankObject.GetComponent<RankBoard>().rankRows;
        Assert.Equal(new[] { "Bob", "Driver" }, rows.Where(r => r.gameObject.activeSelf).Select(r => r.nameLabel.text).ToArray());
        Assert.Equal("1", rows[0].countLabel.text);
        Assert.Equal(1, bobs.ConeCollected);
    }
}
