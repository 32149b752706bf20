using System.Linq;
using System.Text;
using ExitGames.Client.Photon.Chat;
using LitJson;
using UnityEngine;
using Xunit;

// J56 (rest): joining a friend's room from a chat invite (ChatIcon.DoJoin) and from a club member's row
// (MemberItem.OnPlay), on the Photon and Photon Chat stand-ins; the lobby helpers are LobbyTest's (Scenes.cs).
public class JoinTests : LobbyTest
{
    public JoinTests()
    {
        GuiManager.ClearGui();
        ConfigFile.UserToken = "tok-g77";
        ChatManager.enableChat = ChatManager.showChat = true;
        NetworkChecker.SignInCallBack = null;
        NetworkLobby.guiState = string.Empty;
    }

    // A friend's chat app on the same chat cloud (the host's part): he tells his followers the room he plays in.
    internal sealed class Friend : IChatClientListener
    {
        public readonly ChatClient Client;
        public Friend(string id, string room)
        {
            Client = new ChatClient(this);
            Client.Connect("app", "1", id);
            Client.Service();
            Client.Subscribe(new[] { "Global" });
            Client.Service();
            Client.SetOnlineStatus(StatusValues.Playing, room);
        }
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
        public void OnPrivateMessage(string sender, object message, string channelName) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }

    static GameServer.ClubMember Member(string id, string name, int xp) => new GameServer.ClubMember { ProfileID = id, Name = name, Xp = xp };

    [Fact]
    public void J56_JoinFriendsRoom_FromAChatInviteAndFromAClubMembersRow()
    {
        Room alisRoom = PhotonCloud.AddRemoteRoom("r-ali", 8, RoomProps("Ali", "track1", playing: true), 2);
        PhotonCloud.AddRemoteRoom("r-bob", 8, RoomProps("Bob", "Marina", playing: true), 3);
        Server.WithState(s => s.Clubs.Add(new GameServer.Club
        {
            ID = 77, Name = "Kings", OwnerId = "m2", IsPublic = true,
            Members = { Member("g77", "Driver", 50), Member("f1", "Ali", 200), Member("m2", "Bob", 300) },
        }));
        OpenLobby();
        var ali = new Friend("f1", "r-ali");
        var bob = new Friend("m2", "r-bob");

        // Chat and the club are up; the club page makes its members the chat's friends, so their status comes in.
        var (_, page) = ClubHub.OpenMyClub();
        var chat = ChatManager.Instance;
        var room = page.GetComponentInChildren<ChatRoom>();
        Assert.True(RunUntil(() => chat.JoinedChannels.Contains("Kings")));

        // Ali invites in the club's chat; once the room list comes, her row offers to join her room.
        ali.Client.PublishMessage("Kings", Encoding.UTF8.GetBytes(JsonMapper.ToJson(new ChatMessageV2
        {
            Type = ChatMessage.MsgType.Join, SenderId = "f1", SenderName = "Ali", Message = "invite", ReceiverId = "g77", RoomName = "r-ali",
            Time = NetworkLobby.ServerTime.ToString(),
        })));
        ChatIcon row = null;
        Assert.True(RunUntil(() => (row = room.chatView.children.FirstOrDefault(c => c.currentChatMessage?.SenderId == "f1")) != null && row.LeftToRight.join.activeSelf));
        Assert.Equal("[ffffff]Ali invited you to play", row.LeftToRight.messageName.text);
        row.LeftToRight.join.SendMessage("OnClick");
        Message confirm = Object.FindObjectsOfType<Message>().Single(m => m.name == "Messages/JoinPlayer");
        Assert.Equal("Ali", confirm.Captions[1].Text);
        confirm.Buttons[0].SendMessage("OnPress", true);
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        Assert.Equal("r-ali", PhotonNetwork.room.name);
        Assert.Equal("ChatJoin", NetworkLobby.guiState);
        Assert.Equal("g77", Server.State.Tokens[(string)PhotonNetwork.player.customProperties["SessionToken"]]);

        // The club page: Bob plays in his room; his row's play button leaves Ali's room and joins Bob's.
        MemberItem bobsRow = null;
        Assert.True(RunUntil(() => (bobsRow = page.GetComponentsInChildren<MemberItem>().FirstOrDefault(r => r.transform.localScale.y > 0 && r.name.text == "Bob")) != null && bobsRow.playButton.activeSelf));
        Assert.False(page.GetComponentsInChildren<MemberItem>().Single(r => r.transform.localScale.y > 0 && r.name.text == "Driver").playButton.activeSelf);
        bobsRow.playButton.SendMessage("OnClick");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom && PhotonNetwork.room.name == "r-bob"));
        Assert.Equal("Club", NetworkLobby.guiState);
        Assert.Equal(4, PhotonNetwork.room.playerCount);
        Assert.Equal("Kings", PhotonNetwork.player.customProperties["clubID"]);
        Assert.Equal("car_landcruiser", PhotonNetwork.player.customProperties["CarID"]);
        Assert.Equal(2, Server.RequestsTo("token_request_3.jsp").Count);
        Assert.Equal("g77", Server.State.Tokens[(string)PhotonNetwork.player.customProperties["SessionToken"]]);
        Assert.Equal(2, alisRoom.playerCount);
    }
}
