/*
 * Drives the chat, inbox, friends, gifts, groups, clubs, leaderboards, competitions, reviews,
 * badges, admin and captcha screens end to end against the test server. Each test seeds server
 * state through `Server`, builds or opens the scene objects, and then sends the same messages the
 * UI would send (`OnClick`, `OnPress`, `OnDrag`). It steps frames with `PlayerLoop` or polls with
 * `RunUntil` until the server or the UI reaches the expected state. `RemoteChatter` plays a second
 * chat user, so messages can be sent to and read from the local `ChatManager`. The static flags
 * reset in the constructor carry over between tests, so every test starts from the same logged-in
 * player "me1".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon.Chat;
using LitJson;
using UnityEngine;
using Xunit;

// J59-J68: chat, inbox and friends, gifts, groups, clubs, leaderboards, competitions, profile, badges and admin, captcha.
public class SocialTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this body runs before every test and puts back
    /// the static login, ban and visibility flags that earlier tests may have changed.
    /// </summary>
    public SocialTests()
    {
        GuiManager.ClearGui();
        ConfigFile.UserId = "me1";
        ConfigFile.UserToken = "tok-me1";
        PlayerPrefsWrapper.SetString("playerName", "Me");
        // The ban flags start cleared; tests that need a ban set it on the server player and let
        // the inbox connection copy it here.
        PlayerConfig.reviewBan = PlayerConfig.giftBan = PlayerConfig.avatarBan = PlayerConfig.isBanned = false;
        ChatManager.enableChat = ChatManager.showChat = true;
        // Both flags are static, so a view left open by an earlier test would otherwise stay
        // marked visible.
        InboxUIHandler.isVisible = LeaderBoardView2.Visible = false;
        NetworkLobby.UseWebRooms = false;
    }

    /// <summary>
    /// Makes a new child object under `parent` and adds `T` to it; the tests build prefabs and wire
    /// component fields with it, and later find the children by the same `name`.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // Another player's chat app, connected to the same chat cloud (the host's part).
    class RemoteChatter : IChatClientListener
    {
        /// <summary>
        /// The remote user's own client: it connects under the id given to the constructor and must
        /// be serviced by the test for anything to be sent or received.
        /// </summary>
        public readonly ChatClient Client;
        /// <summary>
        /// Every message this chatter has received, decoded back into `ChatMessageV2`, in arrival
        /// order.
        /// </summary>
        public readonly List<ChatMessageV2> Received = new List<ChatMessageV2>();
        /// <summary>
        /// Connects and services once, which starts the connection; callers service again before
        /// they subscribe or wait for messages.
        /// </summary>
        public RemoteChatter(string id) { Client = new ChatClient(this); Client.Connect("app", "1", id); Client.Service(); }
        /// <summary>
        /// Sends the message as UTF-8 JSON bytes, the same form `Add` expects when reading a
        /// message back.
        /// </summary>
        public void Say(string channel, ChatMessageV2 m) => Client.PublishMessage(channel, Encoding.UTF8.GetBytes(JsonMapper.ToJson(m)));
        /// <summary>
        /// Assumes the payload is a byte array as `Say` produces; a payload of any other type makes
        /// the cast throw.
        /// </summary>
        void Add(object m) => Received.Add(JsonMapper.ToObject<ChatMessageV2>(Encoding.UTF8.GetString((byte[])m)));
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { foreach (var m in messages) Add(m); }
        /// <summary>
        /// Skips private messages whose sender is this chatter's own id, so its own private sends
        /// never show up in `Received`.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName) { if (sender != Client.UserId) Add(message); }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }

    /// <summary>
    /// Adds a fresh `ChatManager` and waits until it has joined the global channel; the assertion
    /// fails the test if that never happens within `RunUntil`'s limit.
    /// </summary>
    static ChatManager Chat()
    {
        var chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains(ChatManager.GlobalChannel)));
        return chat;
    }

    /// <summary>
    /// The sender's display name is its id in upper case, for example "f1" becomes "F1"; a null
    /// `to` makes the message public, and any other value addresses it to that user.
    /// </summary>
    static ChatMessageV2 Said(string from, string text, string to = null) => new ChatMessageV2
    {
        SenderId = from, SenderName = from.ToUpperInvariant(), Message = text, ReceiverId = to, Time = NetworkLobby.ServerTime.ToString(),
    };

    // The texts the chat rows show.
    static List<string> Shown(ChatView view) => view.children.Where(c => c.currentChatMessage != null)
        .Select(c => c.LeftToRight.messageName.text).ToList();

    // The inbox's global chat page, opened from its tab.
    static ChatRoom GlobalChat()
    {
        // The visibility flag is static, so it is cleared before each open to make `Show` start
        // from a hidden inbox.
        InboxUIHandler.isVisible = false;
        var ui = Open<InboxUIHandler>("Inbox");
        ui.Show();
        // Switches to the global chat tab, then runs half a second so the room can pick its
        // channel and fill its rows.
        ui.globalChatButton.SendMessage("OnClick");
        PlayerLoop.Run(0.5f);
        return ui.globalChatRoom.GetComponent<ChatRoom>();
    }

    [Fact]
    public void J59_Chat_SendsAndHidesMutedAndOthersPrivate()
    {
        // Connects the inbox with no friends before the chat starts.
        InboxConnected(0);
        var chat = Chat();
        var f1 = new RemoteChatter("f1");
        f1.Client.Subscribe(new[] { "Global" });
        var room = GlobalChat();
        // The room has to be on "Global" already, or the messages below would land in a channel it
        // isn't showing.
        Assert.Equal("Global", room.selectedChannelName);
        // Services the remote client once more so its subscription is sent before it publishes.
        f1.Client.Service();

        f1.Say("Global", Said("f1", "hello all"));
        // Published on "Global" but addressed to "f2", so it must not appear for "me1".
        f1.Say("Global", Said("f1", "psst", "f2"));
        room.userInput.text = "hi there";
        room.sendButton.SendMessage("OnClick");
        // Each polling pass services the remote client, since it only takes in messages while
        // serviced; success shows that the local send reached the channel.
        Assert.True(RunUntil(() => { f1.Client.Service(); return f1.Received.Any(m => m.Message == "hi there"); }));
        PlayerLoop.Frame();
        var shown = Shown(room.chatView);
        Assert.Contains(shown, t => t.EndsWith(" : hello all"));
        Assert.Contains(shown, t => t.EndsWith(" : hi there"));
        // The private message to "f2" came through the same channel and must still be filtered
        // out.
        Assert.DoesNotContain(shown, t => t.Contains("psst"));

        // A join notice in the player's country channel leaves the global view as it was.
        var c1 = new RemoteChatter("c1");
        // A second remote user joins the player's country channel and says a green-coloured join
        // line there; after half a second the global rows must be unchanged.
        c1.Client.Subscribe(new[] { ChatManager.MyCountry });
        c1.Client.Service();
        c1.Say(ChatManager.MyCountry, Said("c1", "[00FF00]has joined the room!"));
        PlayerLoop.Run(0.5f);
        Assert.Equal(shown, Shown(room.chatView));

        // Eight messages: five rows show below the blank first one, and the wheel, notch by notch,
        // scrolls at most a line at a time down to the oldest.
        foreach (var n in new[] { "3", "4", "5", "6", "7", "8" })
            f1.Say("Global", Said("f1", "line " + n));
        var view = room.chatView;
        Assert.True(RunUntil(() => Shown(view).Count == 5 && Shown(view)[0].EndsWith(" : line 8")));
        // A finger pushed up a line on a shown row, a pixel at a time, brings an older line into view; pulled back further, it stops at the newest.
        GameObject touched = view.children.First(c => c.currentChatMessage != null).gameObject;
        touched.SendMessage("OnPress", true);
        for (int px = 0; px < 31; px++) touched.SendMessage("OnDrag", new Vector2(0f, 1f));
        touched.SendMessage("OnPress", false);
        Assert.EndsWith(" : line 3", Shown(view).Last());
        touched.SendMessage("OnPress", true);
        for (int px = 0; px < 40; px++) touched.SendMessage("OnDrag", new Vector2(0f, -1f));
        touched.SendMessage("OnPress", false);
        Assert.Equal(5, Shown(view).Count);
        Assert.EndsWith(" : line 4", Shown(view).Last());
        for (int notch = 0; notch < 20 && !Shown(view).Last().EndsWith(" : hello all"); notch++)
        {
            int before = view.index;
            Input.SetAxis("Mouse ScrollWheel", -0.1f);
            PlayerLoop.Frame();
            Input.SetAxis("Mouse ScrollWheel", 0f);
            // Each notch may leave the index alone or move it by one, never by more.
            Assert.InRange(view.index - before, 0, 1);
        }
        Assert.EndsWith(" : hello all", Shown(view).Last());

        // The room's mute button only explains how to mute; the dialog has to close once its first
        // button is pressed.
        room.muteBtn.SendMessage("OnClick");
        var howTo = Dialog("Messages/HowToUseMute");
        Assert.Equal("Press the mute button beside a player's message in the chat to mute that player", howTo.GetComponent<UILabel>().text);
        howTo.Buttons[0].SendMessage("OnPress", true);
        PlayerLoop.Frame();
        Assert.Null(Dialog("Messages/HowToUseMute"));
        // The first row from "f1" carries its own mute button, which opens a confirm dialog.
        var row = room.chatView.children.First(c => c.currentChatMessage?.SenderId == "f1");
        Assert.True(row.LeftToRight.mute.activeSelf);
        row.LeftToRight.mute.SendMessage("OnClick");
        Dialog("Messages/MutePlayer").Buttons[0].SendMessage("OnPress", true);
        // Confirming stores the muted id in the "MutedFriends" pref; the test only checks that
        // "f1" is somewhere in that string.
        Assert.Contains("f1", PlayerPrefsWrapper.GetString("MutedFriends", ""));
        // After the mute, a new message from "f1" is dropped from the view.
        f1.Say("Global", Said("f1", "spam"));
        PlayerLoop.Run(0.5f);
        Assert.DoesNotContain(Shown(room.chatView), t => t.Contains("spam"));
    }

    // The groups bar: a UITable of group buttons made from the button prefab.
    static GroupsManager GroupsBar()
    {
        // The prefab's "label" and "texture" children are the names the test later finds on each
        // group button.
        var prefab = new GameObject("GroupButton");
        Child<UILabel>(prefab, "label");
        Child<UITextureDynamic>(prefab, "texture");
        // `GroupsManager` sits on the same object as the `UITable` that lays out its buttons; one
        // frame lets it start before use.
        var bar = new GameObject("Groups").AddComponent<UITable>().gameObject.AddComponent<GroupsManager>();
        bar.GroupPrefab = prefab;
        PlayerLoop.Frame();
        return bar;
    }

    [Fact]
    public void J62_Groups_CreateSelectInviteAndSave()
    {
        var chat = Chat();
        var friend = new RemoteChatter("f1");
        var groups = GroupsBar();
        var create = new GameObject("CreateGroup").AddComponent<CreateGroup>();
        create.inputLabel = create.gameObject.AddComponent<UILabelDynamic>();
        create.inputLabel.TextKey = "Crew";
        // Creates a group named "Crew"; the button is named by the owner id, an underscore and the
        // group name, so here "me1_Crew".
        create.SendMessage("DoCreate");

        var button = groups.Table.transform.Find("me1_Crew").gameObject;
        Assert.Equal("Crew", button.transform.Find("label").GetComponent<UILabel>().text);
        // Private chat is switched on first so the test can show that selecting a group turns it
        // off.
        chat.doingPrivateChat = true;
        button.SendMessage("OnClick");
        // Selecting the group swaps the button's texture to this exact file name.
        Assert.Equal("GoldBlackButtoonL _d", button.transform.Find("texture").GetComponent<UITextureDynamic>().File);
        Assert.False(chat.doingPrivateChat);

        var select = new GameObject("SelectGroup").AddComponent<SelectGroup>();
        select.PopupList = select.gameObject.AddComponent<UIPopupList>();
        // `Setup` takes the friend's id; the popup then lists the player's group names, here only
        // "Crew".
        select.Setup("f1");
        Assert.Equal(new[] { "Crew" }, select.PopupList.items);
        // Choosing the group sends the friend a message whose text is the group as JSON; the test
        // reads the id back out of it.
        select.SendMessage("DoSelect");
        Assert.True(RunUntil(() => { friend.Client.Service(); return friend.Received.Count == 1; }));
        Assert.Equal("me1_Crew", JsonMapper.ToObject<Group>(friend.Received[0].Message).GroupId);

        // `Object` here is Unity's, and `Destroy` takes effect at the end of the frame, so a frame
        // runs before reading the groups that were saved on teardown.
        Object.Destroy(groups.gameObject);
        PlayerLoop.Frame();
        var saved = JsonMapper.ToObject<Dictionary<string, Group>>(PlayerPrefsWrapper.GetString("MyGroups", ""));
        // The saved group lists the owner first, then the invited friend.
        Assert.Equal(new[] { "me1", "f1" }, saved["me1_Crew"].Members);
    }

    /// <summary>
    /// Loads a prefab from Resources by path, makes a copy and returns its `T`; the result is null
    /// when the copy has no such component.
    /// </summary>
    static T Open<T>(string view) where T : Component => ((GameObject)Object.Instantiate(Resources.Load(view))).GetComponent<T>();

    [Fact]
    public void J63_Club_NotCreatedUnpaid_PrivateJoinNeedsPin()
    {
        // "Kings" is private with a PIN and three members; the other two clubs are public with one
        // member each.
        Server.WithState(s =>
        {
            s.Clubs.Add(new GameServer.Club
            {
                ID = 77, Name = "Kings", OwnerId = "owner1", IsPublic = false, Password = "4321", Point = 900,
                Members =
                {
                    new GameServer.ClubMember { ProfileID = "owner1", Name = "Boss", Xp = 300 },
                    new GameServer.ClubMember { ProfileID = "m2", Name = "Ann", Xp = 200 },
                    new GameServer.ClubMember { ProfileID = "m3", Name = "Cid", Xp = 100 },
                },
            });
            s.Clubs.Add(new GameServer.Club { ID = 78, Name = "Queens", OwnerId = "owner2", Point = 500, Members = { new GameServer.ClubMember { ProfileID = "owner2", Name = "Dee" } } });
            s.Clubs.Add(new GameServer.Club { ID = 79, Name = "Jacks", OwnerId = "owner3", Point = 100, Members = { new GameServer.ClubMember { ProfileID = "owner3", Name = "Eli" } } });
        });
        // Starts the chat so the test can show later that joining a club adds the club's channel.
        var chat = new GameObject("ChatManager").AddComponent<ChatManager>();
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains(ChatManager.GlobalChannel)));
        new GameObject("Store").AddComponent<ToggleUnlockButton>();
        var clubs = new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
        var hub = ClubHub.Open();
        Assert.True(RunUntil(() => hub.joinClub.gameObject.activeSelf));
        hub.joinClub.createButton.SendMessage("OnClick");
        var create = hub.createClub;
        Assert.True(create.registerationInfoPage.activeSelf && !hub.joinClub.gameObject.activeSelf);
        var buy = create.registerationInfoPage.transform.Find("Buy").gameObject;
        // Without a purchase, Buy stays shown, the create page stays hidden, and no create request
        // reaches the server.
        buy.SendMessage("OnClick");
        PlayerLoop.Run(1);
        Assert.True(buy.activeSelf);
        Assert.False(create.createClubPage.activeSelf);
        Assert.Empty(Server.RequestsTo("club_create.jsp"));
        // Back on the list and into the create page again: Buy is still there.
        create.transform.Find("Back").SendMessage("OnClick");
        Assert.True(RunUntil(() => hub.joinClub.gameObject.activeSelf));
        hub.joinClub.createButton.SendMessage("OnClick");
        Assert.True(buy.activeSelf);
        create.transform.Find("Back").SendMessage("OnClick");

        var join = hub.joinClub;
        ClubItem[] shown = null;
        // Only rows with a positive vertical scale count as shown; the list must settle at exactly
        // three.
        Assert.True(RunUntil(() => (shown = join.GetComponentsInChildren<ClubItem>().Where(r => r.transform.localScale.y > 0).ToArray()).Length == 3));
        // The order is 900, 500, 100 points, which is also the order the clubs were added, so this
        // check cannot tell the two apart.
        Assert.Equal(new[] { "Kings", "Queens", "Jacks" }, shown.Select(r => r.name.text));
        var row = shown[0];
        // A private club's row shows the lock icon.
        Assert.Equal("lock", row.locker.File);
        row.joinButton.SendMessage("OnClick");
        // A wrong PIN brings up the wrong-password message, and the club keeps its three members.
        Answer(Dialog("Messages/EnterPassword"), "0000");
        Assert.True(RunUntil(() => Dialog("Messages/WrongPassMessage") != null));
        Assert.Equal(3, Server.WithState(s => s.Clubs[0].Members.Count));

        row.joinButton.SendMessage("OnClick");
        // The right PIN joins: the manager's joined club becomes "Kings", the hub moves to the
        // club page, and "me1" is added on the server.
        Answer(Dialog("Messages/EnterPassword"), "4321");
        Assert.True(RunUntil(() => clubs.joinedClub?.club_info.name == "Kings" && hub.myClub.gameObject.activeSelf));
        Assert.Contains(Server.WithState(s => s.Clubs[0].Members.Select(m => m.ProfileID).ToList()), id => id == "me1");
        Assert.True(RunUntil(() => hub.myClub.GetComponentsInChildren<MemberItem>().Count(r => r.transform.localScale.y > 0) == 4));
        // Names are sorted here because the test does not fix the row order; "Me" is the player's
        // own name set in the constructor.
        Assert.Equal(new[] { "Ann", "Boss", "Cid", "Me" },
            hub.myClub.GetComponentsInChildren<MemberItem>().Where(r => r.transform.localScale.y > 0).Select(r => r.name.text).OrderBy(n => n));
        // The chat, up since before the join, takes the club's channel.
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains("Kings")));
    }

    // Alice is a friend who wrote "yo", Bob asks to be a friend, Carl is blocked.
    void SeedFriends()
    {
        // Friendships are pairs of ids; the one with no status is a plain friendship, as the inbox
        // page lists Alice but not Bob or Carl.
        Server.GetPlayer("f1").Name = "Alice";
        Server.GetPlayer("f2").Name = "Bob";
        Server.GetPlayer("f3").Name = "Carl";
        Server.WithState(s =>
        {
            Server.Inbox.Friendships.Add(new GameServer.Friendship { A = "f1", B = "me1" });
            Server.Inbox.Friendships.Add(new GameServer.Friendship { A = "f2", B = "me1", Status = "request" });
            Server.Inbox.Friendships.Add(new GameServer.Friendship { A = "me1", B = "f3", Status = "blocked" });
            // An unread message from Alice to the player, stamped with the current server time.
            Server.Inbox.Messages.Add(new GameServer.InboxMessage { userID = "f1", name = "Alice", to = "me1", message = "yo", time = NetworkLobby.ServerTime.ToString() });
        });
    }

    /// <summary>
    /// Adds an `InboxManager` and waits until it is authenticated and holds exactly `friends`
    /// entries; pending and blocked entries count, so `SeedFriends` alone gives 3.
    /// </summary>
    static InboxManager InboxConnected(int friends)
    {
        var inbox = new GameObject("InboxManager").AddComponent<InboxManager>();
        Assert.True(RunUntil(() => inbox.authenticated && inbox.friends.Count == friends));
        return inbox;
    }

    // The friends' names a page's rows show, sorted.
    static string[] Listed(Component page) =>
        page.GetComponentsInChildren<InboxItem>().Where(r => r.friend != null).Select(r => r.name.text).OrderBy(n => n).ToArray();

    /// <summary>
    /// `Single` throws unless exactly one row shows that friend; `Find` then looks up the named
    /// button under that row.
    /// </summary>
    static GameObject RowButton(Component page, string friendName, string button) =>
        page.GetComponentsInChildren<InboxItem>().Single(r => r.friend?.name == friendName).transform.Find(button).gameObject;

    [Fact]
    public void J60_Inbox_TabsChatDeleteAcceptUnblockProfile()
    {
        // Five friendship entries in all: Alice, Dan and Eve are friends, Bob is a request, Carl
        // is blocked.
        SeedFriends();
        Server.GetPlayer("f4").Name = "Dan";
        Server.GetPlayer("f5").Name = "Eve";
        Server.WithState(s =>
        {
            Server.Inbox.Friendships.Add(new GameServer.Friendship { A = "f4", B = "me1" });
            Server.Inbox.Friendships.Add(new GameServer.Friendship { A = "f5", B = "me1" });
        });
        var inbox = InboxConnected(5);
        InboxUIHandler.isVisible = false;
        var ui = Open<InboxUIHandler>("Inbox");
        ui.Show();
        PlayerLoop.Frame();
        Assert.True(ui.inbox.gameObject.activeSelf);
        // The inbox page lists only real friends, so Bob and Carl are missing here.
        Assert.Equal(new[] { "Alice", "Dan", "Eve" }, Listed(ui.inbox));
        var alice = ui.inbox.GetComponentsInChildren<InboxItem>().Single(r => r.friend?.name == "Alice");
        // Alice's one unread "yo" is counted on her row.
        Assert.Equal("1", alice.unreadCount.text);
        Assert.True(RunUntil(() => alice.shortMsg.text == "yo"));   // the messages come on their own line after the friends

        RowButton(ui.inbox, "Alice", "chat").SendMessage("OnClick");
        Assert.True(ui.chatRoom.gameObject.activeSelf);
        // Opening the chat from Alice's row shows the earlier "yo".
        Assert.Contains(Shown(ui.chatRoom.chatView), t => t.EndsWith(" : yo"));
        ui.chatRoom.userInput.text = "hey Alice";
        ui.chatRoom.transform.Find("Send").SendMessage("OnClick");
        // The send is stored as a message to "f1", and Alice's earlier "yo" is marked read at the
        // same time.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Messages.Any(m => m.to == "f1" && m.message == "hey Alice") && Server.Inbox.Messages[0].read)));
        ui.OnBack();
        Assert.True(ui.inbox.gameObject.activeSelf);

        RowButton(ui.inbox, "Alice", "deleteButton").SendMessage("OnClick");
        Dialog("Messages/DeleteChat").Buttons[0].SendMessage("OnPress", true);
        // Deleting the chat only adds "me1" to the message's `DeletedFor`; the message itself
        // stays on the server.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Messages[0].DeletedFor.Contains("me1"))));

        ui.friendsReqButton.SendMessage("OnClick");
        // Accepting Bob's request changes that friendship's status to "friends".
        RowButton(ui.friends, "Bob", "accept").SendMessage("OnClick");
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Friendships.Single(f => f.A == "f2").Status == "friends")));
        ui.tabs.Find("SettingsTab").SendMessage("OnClick");
        // On the settings page Carl's delete button removes the blocked friendship entirely.
        RowButton(ui.settings, "Carl", "deleteButton").SendMessage("OnClick");
        Assert.True(RunUntil(() => Server.WithState(s => !Server.Inbox.Friendships.Any(f => f.B == "f3"))));
        // The local list follows: Carl leaves, Bob joins, giving four names.
        Assert.True(RunUntil(() => string.Join(",", inbox.friends.Select(f => f.name).OrderBy(n => n)) == "Alice,Bob,Dan,Eve"));

        // Four friends in three rows: a drag shorter than a row keeps them, a row's length brings the fourth.
        ui.inboxButton.SendMessage("OnClick");
        Assert.Equal(3, Listed(ui.inbox).Length);
        var row1 = ui.inbox.list.transform.Find("Row1");
        // The first 30-pixel drag must leave the same three rows; after the further 40-pixel drag
        // all four names are listed.
        row1.SendMessage("OnDrag", new Vector2(0f, 30f));
        Assert.Equal(3, Listed(ui.inbox).Length);
        row1.SendMessage("OnDrag", new Vector2(0f, 40f));
        Assert.Equal(new[] { "Alice", "Bob", "Dan", "Eve" }, Listed(ui.inbox));
        // Viewing Alice's profile opens a `UserInfo`, which loads her name.
        RowButton(ui.inbox, "Alice", "profile").SendMessage("OnClick");
        var profile = Object.FindObjectOfType<UserInfo>();
        Assert.True(RunUntil(() => profile.PlayerName.text == "Alice"));
    }

    [Fact]
    public void J61_Gifts_SendToFriendAndAcceptReceived()
    {
        SeedFriends();
        Server.WithState(s =>
        {
            // The player already owns `car_lc`, the one car the garage shows below.
            Server.Inbox.ItemsOf("me1")["car_lc"] = 1;
            // Gift 50 from Bob has no status set, so it waits to be accepted; 51 was accepted
            // earlier; 52 was sent by the player to Carl with status 2.
            Server.Inbox.Gifts.Add(new GameServer.Gift { id = 50, from = "f2", fromName = "Bob", to = "me1", toName = "Me", productID = "car_x", time = NetworkLobby.ServerTime.ToString() });
            Server.Inbox.Gifts.Add(new GameServer.Gift { id = 51, from = "f1", fromName = "Alice", to = "me1", toName = "Me", productID = "car_lc", status = 1, time = (NetworkLobby.ServerTime - 60000).ToString() });
            Server.Inbox.Gifts.Add(new GameServer.Gift { id = 52, from = "me1", fromName = "Me", to = "f3", toName = "Carl", productID = "car_lc", status = 2, time = (NetworkLobby.ServerTime - 120000).ToString() });
        });
        var inbox = InboxConnected(3);
        // The garage: camera rig, cars grid, and the gifting page it holds hidden with the button that shows it.
        GarageScene.CameraRig();
        var cars = GarageScene.Add<UIGridSelected>("CarsGrid");
        cars.nodesParent = cars.gameObject;
        GarageScene.Car("car_lc", "LandCruiser", cars.gameObject);
        var gifting = Open<GiftingPage>("GiftingPage");
        gifting.garageCars = cars;
        var giftsButton = GarageScene.Add<SetActive>("GiftsButton");
        // The button shows the gifting page when clicked, as `enable` is true.
        giftsButton.go = gifting.gameObject;
        giftsButton.enable = true;
        giftsButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => inbox.gifts.Count == 3 && inbox.items.Count == 1));
        PlayerLoop.Frame();
        var rows = gifting.GetComponentsInChildren<GiftRequestIcon>().Where(r => r.gift != null).ToArray();
        // Each row names the other side of its gift, so the player's own gift 52 shows "Carl".
        Assert.Equal(new[] { "Alice", "Bob", "Carl" }, rows.Select(r => r.nameLabel.text).OrderBy(n => n));
        var received = rows.Single(r => r.gift.id == 50);
        Assert.Equal("Bob", received.nameLabel.text);
        Assert.True(received.acceptButton.activeSelf);
        received.acceptButton.SendMessage("OnClick");
        // Accepting sets gift 50's status to 1 and puts `car_x` into the player's items on the
        // server, then in the inbox's item list.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Gifts[0].status == 1 && Server.Inbox.ItemsOf("me1").ContainsKey("car_x"))));
        Assert.True(RunUntil(() => inbox.items.Any(i => i.produdctID == "car_x")));
        // The row switches to the accepted icon and hides its accept button.
        Assert.Equal("gift_accepted_icon", received.status.File);
        Assert.False(received.acceptButton.activeSelf);

        // The car picked in the gifting grid is the product used when gifting from the inbox row
        // below.
        gifting.carsGrid.Find("car_lc").SendMessage("OnClick");
        InboxUIHandler.isVisible = false;
        var ui = Open<InboxUIHandler>("Inbox");
        ui.Show();
        PlayerLoop.Frame();
        RowButton(ui.inbox, "Alice", "giftButton").SendMessage("OnClick");
        Dialog("Messages/GiftSendConfirmation").Buttons[0].SendMessage("OnPress", true);
        // The new gift is stored from "me1" to "f1" for `car_lc` with status 0, still waiting.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Gifts.Any(g => g.from == "me1" && g.to == "f1" && g.productID == "car_lc" && g.status == 0))));
        // The page then reports a pending gift for "f1", and the inbox holds four gifts.
        Assert.True(RunUntil(() => gifting.IsGiftPending("f1") && inbox.gifts.Count == 4));
    }

    [Fact]
    public void J65_Competition_RankCountdownAndBoard()
    {
        // Starting data: the running competition and an ended one (ID 0), each with its own standings.
        var ended = Server.Settings["Competitions"][0].DeepClone();
        ended["ID"] = 0; ended["Start"] = "1600000000000"; ended["End"] = "1700000000000";
        // Inserting at index 0 moves the running competition to index 1, which is why its rewards
        // are set on `[1]`.
        Server.Settings["Competitions"].AsArray().Insert(0, ended);
        // `competition_score` holds the running scores (Alice 500, Me 300, Bob 100, so the player
        // is 2nd); `competition_0` holds the ended one's scores (Alice 0, Me 200, Bob 700).
        foreach (var (id, name, score, before) in new[] { ("f1", "Alice", 500, 0), ("me1", "Me", 300, 200), ("f2", "Bob", 100, 700) })
        {
            var p = Server.GetPlayer(id);
            p.Name = name;
            p.Scores["competition_score"] = score;
            p.Scores["competition_0"] = before;
        }
        Server.Settings["Competitions"][1]["Rewards"] = new System.Text.Json.Nodes.JsonArray("nos_5", "smoke_5");
        var button = new GameObject("CompetitionButton");
        // The object stays inactive while the fields are wired, because Unity delays `Awake` and
        // `OnEnable` until the object is activated, so those methods see the labels set.
        button.SetActive(false);
        var competition = button.AddComponent<CompetitionManager>();
        competition.rankLabel = Child<UILabel>(button, "Rank");
        competition.infoLabel = Child<UILabel>(button, "Info");
        competition.competetionImage = Child<UITexture>(button, "Image");
        button.SetActive(true);
        Assert.True(RunUntil(() => competition.rankLabel.text == "Rank:2"));
        PlayerLoop.Frame();
        // The info label shows the time left with a leading space, as days, hours, minutes and
        // seconds.
        Assert.Matches(@"^ \d+d \d+h \d+m \d+s$", competition.infoLabel.text);

        button.SendMessage("OnClick");
        var board = Object.FindObjectOfType<CompetitionBoard>();
        Assert.True(RunUntil(() => board.GetComponentsInChildren<LeaderBoardItemIcon>().Length == 3));
        var rows = board.GetComponentsInChildren<LeaderBoardItemIcon>()
            .Select(r => r.transform.Find("idLabel").GetComponent<UILabel>().text + " " + r.transform.Find("playerlabel").GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "1 Alice", "2 Me", "3 Bob" }, rows);
        // The board's own rank shows 2, matching the player's place in the running standings.
        Assert.Equal("2", board.rankLabel.TextKey);
        Assert.True(board.prizeButton.activeSelf);

        board.prizeButton.SendMessage("OnClick");
        var prizes = Object.FindObjectOfType<PrizeRulesCompetition>();
        PlayerLoop.Frame();
        // The two rewards, `nos_5` and `smoke_5`, show as these two icons in this order, with the
        // other prize icons hidden.
        Assert.Equal(new[] { "NOS_Win", "Wheel_Win" }, prizes.cars.Where(c => c.gameObject.activeSelf).Select(c => c.icon.File));

        // The previous competition's board is its own.
        board.prevButton.SendMessage("OnClick");
        // The ended board has only two rows: Alice's score of 0 there leaves her off, and Bob's
        // 700 puts him above the player's 200.
        Assert.True(RunUntil(() => board.Current.Detail.ID == 0 && board.GetComponentsInChildren<LeaderBoardItemIcon>().Length == 2));
        rows = board.GetComponentsInChildren<LeaderBoardItemIcon>().Select(r => r.transform.Find("playerlabel").GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "Bob", "Me" }, rows);
    }

    /// <summary>
    /// Each row reads as place, name and score joined by spaces, so an empty row reads "- - -".
    /// </summary>
    static string[] BoardRows(Component view, string page) => view.transform.Find("Pages/" + page).GetComponentsInChildren<LeaderBoardItemIcon>()
        .Select(r => string.Join(" ", new[] { "idLabel", "playerlabel", "scoreLabel" }.Select(l => r.transform.Find(l).GetComponent<UILabel>().text))).ToArray();

    [Fact]
    public void J64_Leaderboard_PollsScoresTabsAndEditions()
    {
        var dan = Server.GetPlayer("f4");   // Dan plays the other edition
        // Dan belongs to another bundle, so he must stay off this edition's board and show only on
        // the other one.
        dan.Name = "Dan"; dan.Bundle = "com.norvotor.driftwars"; dan.Scores["score"] = 400;
        // A cached reply that is no JSON (a proxy's error page) is skipped and the board still loads.
        var view = LeaderboardScene.Open(Server, () => { Chat(); PlayerPrefsWrapper.SetString("DownloadedScoresText", "<html>502 Bad Gateway</html>"); });
        Assert.True(RunUntil(() => BoardRows(view, "Overall")[0].StartsWith("1 ")));
        Assert.Equal(new[] { "1 Alice 900", "2 Me 600", "3 Bob 300", "- - -" }, BoardRows(view, "Overall").Take(4));
        Assert.Equal(new[] { "1 Me 80", "2 Alice 50", "- - -" }, BoardRows(view, "Daily").Take(3));
        // The first rank shown is 1, matching the player's Daily place; clicking the Overall tab
        // changes it to the Overall place, 2.
        Assert.Equal("1", view.rankLabel.TextKey);

        view.transform.Find("Tabs/Overall").SendMessage("OnClick");
        Assert.Equal("2", view.rankLabel.TextKey);
        Assert.True(view.transform.Find("Tabs/Overall/selected").gameObject.activeSelf);

        // The scores are fetched again after the first load: the test waits for at least a second
        // `GetScore5` request.
        Assert.True(RunUntil(() => Server.RequestsTo("GetScore5").Count >= 2));
        // The other edition's board is its own.
        view.ddgButton.SendMessage("OnClick");
        // After the edition switch Dan is first with 400 and every other row is empty.
        Assert.True(RunUntil(() => BoardRows(view, "Overall")[0] == "1 Dan 400"));
        Assert.All(BoardRows(view, "Overall").Skip(1), row => Assert.Equal("- - -", row));
        Assert.True(view.ddgButton.transform.Find("selected").gameObject.activeSelf);
    }

    [Fact]
    public void ChatFilter_ReplacesListedWordsAndKeepsList()
    {
        // The server's filter maps "darn" to four asterisks; the filter writes its list to
        // `filter_list.txt` under the data path before the chat starts.
        Server.Settings["WordFilter"] = new System.Text.Json.Nodes.JsonObject { ["darn"] = "****" };
        new GameObject("ChatFilter").AddComponent<ChatFilter>();
        Assert.True(RunUntil(() => System.IO.File.Exists(DataPath + "/filter_list.txt")));
        var chat = Chat();
        var f1 = new RemoteChatter("f1");
        f1.Client.Subscribe(new[] { "Global" });
        f1.Client.Service();
        chat.DoSend("Global", "Darn this car");
        Assert.True(RunUntil(() => { f1.Client.Service(); return f1.Received.Count == 1; }));
        // "Darn" with a capital D is still replaced, so the match ignores case, and the rest of
        // the text is kept.
        Assert.Equal("**** this car", f1.Received[0].Message);
    }

    [Fact]
    public void FriendsManager_AddOpenPrivateChatAndRemove()
    {
        var chat = Chat();
        var f1 = new RemoteChatter("f1");
        var prefab = new GameObject("FriendButton");
        Child<UILabel>(prefab, "label");
        var friends = new GameObject("Friends").AddComponent<UITable>().gameObject.AddComponent<FriendsManager>();
        friends.FriendPrefab = prefab;
        PlayerLoop.Frame();
        // The button is named after the sender, so it is found as "f1".
        friends.AddFriend(new AddFriendMessage { Sender = "f1", ChannelName = "me1:f1" });
        var button = friends.Table.transform.Find("f1");
        Assert.Equal("f1", button.Find("label").GetComponent<UILabel>().text);

        // Clicking the friend switches on private chat with "f1": a send to "Global" then reaches
        // "f1" with `ReceiverId` set to "f1".
        button.SendMessage("OnClick");
        chat.DoSend("Global", "just you");
        Assert.True(RunUntil(() => { f1.Client.Service(); return f1.Received.Count == 1; }));
        Assert.Equal("f1", f1.Received[0].ReceiverId);

        friends.RemoveFriend("f1");
        PlayerLoop.Frame();
        Assert.Null(friends.Table.transform.Find("f1"));
        Object.Destroy(friends.gameObject);
        PlayerLoop.Frame();
        // After removal and teardown the saved friends are an empty JSON object.
        Assert.Equal("{}", PlayerPrefsWrapper.GetString("MyFriends", ""));
    }

    [Fact]
    public void Bans_FromInboxWelcome_StopReviewsAndGifts()
    {
        var me = Server.GetPlayer("me1");
        me.ReviewBan = me.GiftBan = true;
        // Connecting the inbox copies the server's review and gift bans into `PlayerConfig`, which
        // the constructor had cleared.
        InboxConnected(0);
        Assert.True(PlayerConfig.reviewBan && PlayerConfig.giftBan);

        FriendProfile("f1").transform.Find("Reviews").SendMessage("OnClick");
        Assert.NotNull(Dialog("Messages/BanMessageReview"));
        // The review ban shows its message, and no review request is made.
        Assert.Empty(Server.RequestsTo("get_review.jsp"));

        var gifting = Open<GiftingPage>("GiftingPage");
        gifting.SendGift(new GiftRequest { to = "f1", toName = "Alice", productID = "car_lc" });
        Assert.NotNull(Dialog("Messages/BanMessageGift"));
        PlayerLoop.Run(0.5f);
        // The gift ban shows its message, and after half a second no `IMSendGift` line has reached
        // the inbox server.
        Assert.DoesNotContain(Server.WithState(s => Server.Inbox.Received.Select(l => l.Value).ToList()), l => l.StartsWith("IMSendGift"));
    }

    [Fact]
    public void Club_CreatedOncePaid_PrivateShowsPin()
    {
        Server.WithState(st =>
        {
            var me = Server.GetPlayer("me1");
            // The player's account has a verified receipt for the club purchase and owns one
            // `DriftClub` item.
            me.Receipts.Add(new GameServer.Receipt { ProductID = InAppProducts.DriftClubInApp, Status = 1, Message = "Verified" });
            me.Items["DriftClub"] = 1;
        });
        new GameObject("Receipts").AddComponent<InAppRecieptManager>();
        new GameObject("Store").AddComponent<ToggleUnlockButton>();
        var clubs = new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
        var hub = ClubHub.Open();
        Assert.True(RunUntil(() => hub.joinClub.gameObject.activeSelf));
        hub.joinClub.createButton.SendMessage("OnClick");
        var create = hub.createClub;
        // Marks the club product as paid in the billing stub before Buy is clicked, so the
        // purchase succeeds and the create page opens.
        Prime31.GoogleIAB.TestMarkPaid(InAppProducts.DriftClubInApp);
        create.registerationInfoPage.transform.Find("Buy").SendMessage("OnClick");
        Assert.True(RunUntil(() => create.createClubPage.activeSelf));
        Assert.True(DriftClubManager.boughtClub);

        create.nameInput.text = "Night Owls";
        // A private club; the server makes its PIN, which the test reads back from the server
        // state.
        create.isPublic.isChecked = false;
        create.createClubPage.transform.Find("Submit").SendMessage("OnClick");
        Assert.True(RunUntil(() => clubs.ownedClub != null));
        string pin = Server.WithState(st => st.Clubs.Single(c => c.Name == "Night Owls").Password);
        // The confirmation ends with the PIN, so the owner can share it.
        Assert.EndsWith("Your Password is : " + pin, Dialog("Messages/OKMessage").Captions[0].Text);
    }

    [Fact]
    public void Inbox_RefusedWithoutToken_LoadsNothingAndBadgesWait()
    {
        SeedFriends();
        // An empty token makes the server refuse authentication.
        ConfigFile.UserToken = "";
        var inbox = new GameObject("InboxManager").AddComponent<InboxManager>();
        var badges = new GameObject("BadgesSystem").AddComponent<BadgesSystem>();
        // Waits until the authenticate call has reached the inbox server, then gives the client
        // one more second to react.
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Received.Any(l => l.Value.StartsWith("IMAuthenticate:")))));
        PlayerLoop.Run(1);
        Assert.False(inbox.authenticated);
        Assert.Empty(inbox.friends);
        // With the inbox unauthenticated, the badges system has sent no badge request in that
        // time.
        Assert.Empty(Server.RequestsTo("get_badge.jsp"));
    }

    [Fact]
    public void ChatIcon_PmGoesToInboxAndReportToServer()
    {
        SeedFriends();
        var inbox = InboxConnected(3);
        var chat = Chat();
        new GameObject("DriftClubManager").AddComponent<DriftClubManager>();
        var f1 = new RemoteChatter("f1");
        f1.Client.Subscribe(new[] { "Global" });
        var room = GlobalChat();
        f1.Say("Global", Said("f1", "catch me"));
        Assert.True(RunUntil(() => room.chatView.children.Any(c => c.currentChatMessage?.SenderId == "f1")));
        var row = room.chatView.children.First(c => c.currentChatMessage?.SenderId == "f1");

        // The row's PM button asks for text and stores it on the inbox server as a message from
        // "me1" to "f1".
        row.LeftToRight.pm.SendMessage("OnClick");
        Answer(Dialog("Messages/PrivateMessage"), "see you in the lobby");
        Assert.True(RunUntil(() => Server.WithState(s => Server.Inbox.Messages.Any(m => m.userID == "me1" && m.to == "f1" && m.message == "see you in the lobby"))));

        row.LeftToRight.messageOptions.SendMessage("OnClick");
        // The options popup's report entry, once confirmed, sends one report carrying the sender's
        // id and the reported message's text.
        row.LeftToRight.messageOptions.GetComponent<ChatOptions>().Popup.transform.Find("report").SendMessage("OnClick");
        Dialog("Messages/ReportPlayer").Buttons[0].SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Server.RequestsTo("user_report.jsp").Count == 1));
        Assert.Equal("f1", Server.RequestsTo("user_report.jsp")[0].Field("targetUserID"));
        Assert.Equal("catch me", Server.RequestsTo("user_report.jsp")[0].Field("chatContent"));
    }

    // The reviews panel as the garage scene holds it: ReviewSystem with its ReviewPage.
    static ReviewPage ReviewPanel()
    {
        var system = new GameObject("ReviewSystem").AddComponent<ReviewSystem>();
        var page = Child<ReviewPage>(system.gameObject, "ReviewPage");
        // The list calls back into the page object, which is set as `UpdateItemsTarget`.
        page.betterList = Child<BetterList>(page.gameObject, "List");
        page.betterList.UpdateItemsTarget = page.gameObject;
        page.WriteAReview = new GameObject("WriteAReview");
        page.WriteAReview.transform.parent = page.transform;
        page.noReview = new GameObject("NoReview");
        page.noReview.transform.parent = page.transform;
        // The star picker and the text input live under "WriteAReview", and the stars have to be
        // interactable to take `SetStars`.
        page.writeReviewStars = Child<StarsHandler>(page.WriteAReview, "Stars");
        page.writeReviewStars.interactable = true;
        page.writeReviewInput = Child<UIInput>(page.WriteAReview, "Input");
        // One frame lets the system and the page start with these fields set.
        system.gui = page;
        PlayerLoop.Frame();
        return page;
    }

    [Fact]
    public void J66_Review_RefusedWhileReviewBanned()
    {
        // The ban exists only on the server: with no inbox connected, `PlayerConfig.reviewBan`
        // stays false, so the client sends the review and the server has to refuse it.
        Server.GetPlayer("me1").ReviewBan = true;
        Server.GetPlayer("f1").Name = "Alice";
        var page = ReviewPanel();
        var profile = FriendProfile("f1");
        Assert.True(RunUntil(() => profile.PlayerName.text == "Alice"));
        // Renaming is the player's own ProfilePage's: a friend's profile has no EditName.
        Assert.Null(profile.transform.Find("EditName"));
        profile.transform.Find("Reviews").SendMessage("OnClick");
        // With no reviews yet, the page shows its "no review" state and still offers writing one.
        Assert.True(RunUntil(() => Server.RequestsTo("get_review.jsp").Count == 1 && page.noReview.activeSelf));
        Assert.True(page.WriteAReview.activeSelf);

        // No stars, then no text: each is asked for first.
        page.SendMessage("OnReviewSubmit");
        Assert.NotNull(Dialog("Messages/NoRatingSelected"));
        // The star count is sent as the string "4"; the stored rating is checked below as the
        // number 4.
        page.writeReviewStars.SendMessage("SetStars", "4");
        page.SendMessage("OnReviewSubmit");
        Assert.NotNull(Dialog("Messages/EnterTextToProceed"));
        page.writeReviewInput.text = "Great drifter";
        page.SendMessage("OnReviewSubmit");
        // The request is sent, yet after half a second no review is stored, and the typed text is
        // kept for another try.
        Assert.True(RunUntil(() => Server.RequestsTo("add_review.jsp").Count == 1));
        PlayerLoop.Run(0.5f);
        Assert.Empty(Server.WithState(s => s.Reviews.ToList()));
        Assert.Equal("Great drifter", page.writeReviewInput.text);

        Server.GetPlayer("me1").ReviewBan = false;
        // Once the ban is lifted, the same kept text submits: the reviews are fetched again and
        // the single stored review has rating 4.
        page.SendMessage("OnReviewSubmit");
        Assert.True(RunUntil(() => Server.RequestsTo("get_review.jsp").Count == 2 && !page.noReview.activeSelf));
        Assert.Equal("Great drifter", ReviewSystem.Instance.allReviews.Single().review);
        Assert.Equal(4, Server.WithState(st => st.Reviews.Single(r => r.to == "f1" && r.userID == "me1").rating));
    }

    // A friend's profile page, opened as InboxItem.OnViewProfile opens it.
    static UserInfo FriendProfile(string id)
    {
        // Pushes the friends' profile screen, asks it for the given id, and runs one frame so the
        // load can start.
        var info = GuiManager.PushGui("FriendsProfile").GetComponent<UserInfo>();
        info.LoadProfile(id);
        PlayerLoop.Frame();
        return info;
    }

    void LoadBadges()
    {
        // `isAdmin` is static, so it is cleared before each load.
        BadgesSystem.isAdmin = false;
        var badges = new GameObject("BadgesSystem").AddComponent<BadgesSystem>();
        // Waits for `ownedBadges` to be replaced by a different object, not for its contents to
        // change, which shows the badges reply has arrived.
        var before = badges.ownedBadges;
        Assert.True(RunUntil(() => badges.ownedBadges != before));
    }

    [Fact]
    public void J67_AdminPanel_OpensForAdminAndBans()
    {
        // A lower-case "admin" badge makes the player an admin; the test after this one shows that
        // "Admin" does not.
        Server.GetPlayer("me1").Badges.Add("admin");
        Server.GetPlayer("bad1").Name = "Bad Guy";
        LoadBadges();
        Assert.True(BadgesSystem.isAdmin);

        var profile = FriendProfile("bad1");
        Assert.True(RunUntil(() => profile.PlayerName.text == "Bad Guy"));
        Assert.True(profile.adminInspectButton.activeSelf);
        profile.adminInspectButton.SendMessage("OnClick");
        var panel = Object.FindObjectOfType<AdminPanel>();
        Assert.True(RunUntil(() => panel.name.text == "Bad Guy"));

        panel.reviewBanBtn.SendMessage("OnClick");
        Assert.True(RunUntil(() => Server.GetPlayer("bad1").ReviewBan));
        // The ban button shows its "enable" child once the ban is set.
        Assert.True(panel.reviewBanBtn.transform.Find("enable").gameObject.activeSelf);

        profile.badgesPanel.transform.Find("admin").SendMessage("OnClick");
        // Clicking the admin badge on the profile's badge panel pins it on the player's own server
        // record.
        Assert.True(RunUntil(() => Server.GetPlayer("me1").PinnedBadge == "admin"));

        // A message ban asks for its reason and period first.
        panel.pmBanBtn.SendMessage("OnClick");
        PlayerLoop.Frame();
        var ban = Dialog("Messages/PrivateBanMessage").GetComponent<PrivateBanMessage>();
        // The reason is typed through `OnInput`; pressing send stores both the ban and its reason
        // on the server.
        ban.messageInput.SendMessage("OnInput", "spam");
        ban.sendButton.SendMessage("OnPress", true);
        Assert.True(RunUntil(() => Server.GetPlayer("bad1").PmBan));
        Assert.Equal("spam", Server.GetPlayer("bad1").PmBanReason);
    }

    [Fact]
    public void AdminPanel_HiddenWithoutAdminBadge()
    {
        // The badge name differs only in case, and it still does not grant admin, so the check is
        // case-sensitive.
        Server.GetPlayer("me1").Badges.Add("Admin");
        LoadBadges();
        Assert.False(BadgesSystem.isAdmin);
        var profile = FriendProfile("bad1");
        Assert.False(profile.adminInspectButton.activeSelf);
    }

    [Fact]
    public void J68_Captcha_ExactCodePassesOtherRefused()
    {
        var results = new List<bool>();
        var captcha = new GameObject("Captcha").AddComponent<Captcha>();
        PlayerLoop.Frame();
        // `results` records each callback; the test expects one only after a right answer.
        captcha.Show(ok => results.Add(ok));
        var dialog = Dialog("Messages/Captcha");
        // The second caption holds the code, five characters long.
        string code = dialog.Captions[1].Text;
        Assert.Equal(5, code.Length);

        // The wrong answer differs only in case: a code with a lower-case letter is sent
        // upper-cased ("aB3cd" becomes "AB3CD"), otherwise it is lower-cased with an "x" added
        // ("AB3CD" becomes "ab3cdx"), which also differs for a digits-only code.
        Answer(dialog, code.ToUpperInvariant() == code ? code.ToLowerInvariant() + "x" : code.ToUpperInvariant());
        PlayerLoop.Run(1.5f);
        // A wrong answer gives no callback, and after 1.5 seconds the dialog is shown again with
        // the same code.
        Assert.Empty(results);
        dialog = Dialog("Messages/Captcha");
        Assert.Equal(code, dialog.Captions[1].Text);

        // The exact code calls back once with true.
        Answer(dialog, code);
        Assert.Equal(new[] { true }, results);
    }
}
