using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon.Chat;
using LitJson;
using UnityEngine;

/// <summary>
/// The game's Photon Chat client: keeps the player in the Global, country, club and game-room
/// channels, turns the JSON payloads into ChatMessageV2 objects kept per channel, publishes the
/// player's status (Playing + room name while in a Photon room), and handles mute, report, game
/// invites, private chat and group invites. Views listen through the static events.
/// </summary>
public class ChatManager : MonoBehaviour, IChatClientListener
{
	public static ChatManager Instance { get; private set; }

	public static event Action<string, string[], object[]> OnReceiveChatMessage;
	public static event Action<string[], bool[]> OnSubscribeChannel;
	public static event Action OnChatConnected;
	public static event Action<ChatState> OnChatStateChanged;

	/// <summary>While false, received messages are kept but not handed to the views (replays).</summary>
	public static bool showChat = true;
	/// <summary>While false, nothing is sent.</summary>
	public static bool enableChat = true;

	public const string GlobalChannel = "Global";
	const int historyLength = 20;
	const int keptMessages = 100;
	const string mutedKey = "MutedFriends";

	/// <summary>The player's country code, which is also the name of the country channel.</summary>
	public static string MyCountry
	{
		get { return PlayerPrefsWrapper.GetString("CountryCode", ConfigFile.defaultFlag); }
	}

	public ChatClient chatClient;
	/// <summary>Received messages (ChatMessageV2) per channel name.</summary>
	public Dictionary<string, List<object>> chatMsgs = new Dictionary<string, List<object>>();
	public List<string> JoinedChannels = new List<string>();
	public List<string> MutedFriends = new List<string>();
	/// <summary>Last status each tracked user published, by chat user id.</summary>
	public Dictionary<string, MemberStatus> playingOnline = new Dictionary<string, MemberStatus>();
	public bool doingPrivateChat = false;

	string privateFriendId;
	string privateChannelName;

	/// <summary>Chat user id: the account id, with the bundle suffix on the other edition as the views expect.</summary>
	public static string MyChatId
	{
		get
		{
			string id = ConfigFile.UserId;
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				id += "_#$_com.norvotor.driftwars";
			return id;
		}
	}

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		chatClient = new ChatClient(this);
		string muted = PlayerPrefsWrapper.GetString(mutedKey, string.Empty);
		if (!string.IsNullOrEmpty(muted))
			MutedFriends = JsonMapper.ToObject<List<string>>(muted);
	}

	void Start()
	{
		Init();
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			chatClient.Disconnect();
			Instance = null;
		}
	}

	void Update()
	{
		chatClient.Service();
	}

	/// <summary>Connects when not connected; does nothing without a signed-in account.</summary>
	public void Init()
	{
		if (chatClient.CanChat || chatClient.State == ChatState.ConnectingToFrontEnd)
			return;
		if (string.IsNullOrEmpty(ConfigFile.UserId))
			return;
		chatClient.Connect(ConfigFile.AppName, NetworkLobby.photonVersion, MyChatId);
	}

	public void JoinChannel(string channelName)
	{
		if (string.IsNullOrEmpty(channelName) || !chatClient.CanChat || JoinedChannels.Contains(channelName))
			return;
		chatClient.Subscribe(new string[] { channelName }, historyLength);
	}

	/// <summary>Leaves the channel and stops following its members' status.</summary>
	public void LeaveChannel(string channelName, string[] members)
	{
		if (chatClient.CanChat)
		{
			chatClient.Unsubscribe(new string[] { channelName });
			if (members != null && members.Length > 0)
				chatClient.RemoveFriends(members);
		}
		JoinedChannels.Remove(channelName);
		chatMsgs.Remove(channelName);
	}

	/// <summary>A channel with no kept messages: it is joined, and its history arrives as new messages.</summary>
	public void LoadChat(string channelName, ChatView view)
	{
		if (!JoinedChannels.Contains(channelName))
		{
			JoinChannel(channelName);
			return;
		}
		view.LoadChat(channelName, new string[0], new object[0]);
	}

	public void DoSend(string channelName, string text)
	{
		if (!enableChat || string.IsNullOrEmpty(text))
			return;
		if (!chatClient.CanChat)
		{
			Init();
			return;
		}
		if (ChatFilter.Instance != null)
			text = ChatFilter.Instance.ProcessText(text);
		ChatMessageV2 msg = NewMessage(ChatMessageType.TextMessage, text);
		if (doingPrivateChat && !string.IsNullOrEmpty(privateFriendId))
		{
			msg.ChannelName = privateChannelName;
			msg.ReceiverId = privateFriendId;
			chatClient.SendPrivateMessage(privateFriendId, Encode(msg));
			return;
		}
		msg.ChannelName = channelName;
		chatClient.PublishMessage(channelName, Encode(msg));
	}

	/// <summary>Reports a chat message of another player to the game server.</summary>
	public void DoReport(string senderId, string message)
	{
		if (DriftClubManager.instance == null)
			return;
		string clubID = DriftClubManager.instance.joinedClub != null ? DriftClubManager.instance.joinedClub.club_info.ID.ToString() : string.Empty;
		DriftClubManager.instance.Report(ConfigFile.UserId, ReportType.Chat, senderId, clubID, string.Empty, message);
	}

	/// <summary>Hides a sender's messages from now on; the list is kept in the prefs.</summary>
	public void DoMute(string senderId)
	{
		if (string.IsNullOrEmpty(senderId) || MutedFriends.Contains(senderId))
			return;
		MutedFriends.Add(senderId);
		PlayerPrefsWrapper.SetString(mutedKey, JsonMapper.ToJson(MutedFriends));
		PlayerPrefsWrapper.Save();
	}

	/// <summary>Invites a player into the current game room, through the channel being viewed.</summary>
	public void DoInvite(string userId, string userName)
	{
		if (PhotonNetwork.room == null || !chatClient.CanChat)
			return;
		string channel = (ChatRoom.Instance != null && !string.IsNullOrEmpty(ChatRoom.Instance.selectedChannelName)) ? ChatRoom.Instance.selectedChannelName : GlobalChannel;
		ChatMessageV2 msg = NewMessage(ChatMessageType.JoinGameMessage, "[ffffff]You invited " + userName + " to play with you.");
		msg.ReceiverId = userId;
		msg.ReceiverName = userName;
		msg.RoomName = PhotonNetwork.room.name;
		msg.ChannelName = channel;
		JoinChannel(channel);
		chatClient.PublishMessage(channel, Encode(msg));
		SendJoinRoomMessage(PhotonNetwork.room.name);
	}

	/// <summary>Tells the player's followers that the player is in this room.</summary>
	public void SendJoinRoomMessage(string roomName)
	{
		if (chatClient.CanChat)
			chatClient.SetOnlineStatus(StatusValues.Playing, roomName);
	}

	/// <summary>Messages sent from now on go privately to this friend.</summary>
	public void SetupPrivateChat(string friendId, string channelName)
	{
		doingPrivateChat = true;
		privateFriendId = friendId;
		privateChannelName = channelName;
	}

	/// <summary>Adds the player to one of our groups and sends the group to them privately.</summary>
	public void SendInviteGroupRequest(string userId, string groupId)
	{
		if (!chatClient.CanChat || GroupsManager.Instance == null || !GroupsManager.Instance.MyGroups.ContainsKey(groupId))
			return;
		GroupsManager.Instance.AddMember(groupId, userId);
		ChatMessageV2 msg = NewMessage(ChatMessageType.GroupInviteMessage, JsonMapper.ToJson(GroupsManager.Instance.MyGroups[groupId]));
		msg.ReceiverId = userId;
		chatClient.SendPrivateMessage(userId, Encode(msg));
	}

	public int GetUserStatus(string userId)
	{
		MemberStatus status;
		if (userId != null && playingOnline.TryGetValue(userId, out status))
			return status.status;
		return StatusValues.Offline;
	}

	ChatMessageV2 NewMessage(int type, string text)
	{
		return new ChatMessageV2
		{
			Type = type,
			SenderId = MyChatId,
			SenderName = PlayerPrefsWrapper.GetString("playerName", string.Empty),
			Message = text,
			Time = NetworkLobby.ServerTime.ToString(),
			TimeInSeconds = NetworkLobby.ServerTimeSeconds.ToString(),
			badge = BadgesSystem.Instance != null ? BadgesSystem.Instance.GetPinnedBadge() : string.Empty
		};
	}

	static byte[] Encode(ChatMessageV2 msg)
	{
		return Encoding.UTF8.GetBytes(JsonMapper.ToJson(msg));
	}

	static ChatMessageV2 Decode(object payload)
	{
		ChatMessageV2 msg = new ChatMessageV2();
		msg.SetData(payload as byte[]);
		msg.DoThreadJob();
		return msg.GetIsLoaded() ? msg : null;
	}

	void Keep(string channelName, object[] messages)
	{
		List<object> list;
		if (!chatMsgs.TryGetValue(channelName, out list))
			chatMsgs[channelName] = list = new List<object>();
		list.AddRange(messages);
		if (list.Count > keptMessages)
			list.RemoveRange(0, list.Count - keptMessages);
	}

	#region IChatClientListener
	public void OnConnected()
	{
		JoinedChannels.Clear();
		List<string> channels = new List<string> { GlobalChannel, MyCountry };
		if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.club_info.active)
			channels.Add(DriftClubManager.instance.joinedClub.club_info.name);
		if (PhotonNetwork.room != null)
			channels.Add(PhotonNetwork.room.name);
		chatClient.Subscribe(channels.Distinct().ToArray(), historyLength);
		if (PhotonNetwork.room != null)
			SendJoinRoomMessage(PhotonNetwork.room.name);
		else
			chatClient.SetOnlineStatus(StatusValues.Online);
		if (OnChatConnected != null)
			OnChatConnected();
	}

	public void OnDisconnected()
	{
		JoinedChannels.Clear();
	}

	public void OnChatStateChange(ChatState state)
	{
		if (OnChatStateChanged != null)
			OnChatStateChanged(state);
	}

	public void OnGetMessages(string channelName, string[] senders, object[] messages)
	{
		object[] decoded = messages.Select(m => (object)Decode(m)).Where(m => m != null).ToArray();
		if (decoded.Length == 0)
			return;
		Keep(channelName, decoded);
		if (showChat && OnReceiveChatMessage != null)
			OnReceiveChatMessage(channelName, senders, decoded);
	}

	public void OnPrivateMessage(string sender, object message, string channelName)
	{
		ChatMessageV2 msg = Decode(message);
		if (msg == null)
			return;
		if (msg.Type == ChatMessageType.GroupInviteMessage)
		{
			if (sender != MyChatId && GroupsManager.Instance != null)
				GroupsManager.Instance.AddGroup(JsonMapper.ToObject<Group>(msg.Message));
			return;
		}
		if (MutedFriends.Contains(sender))
			return;
		Keep(channelName, new object[] { msg });
		if (showChat && OnReceiveChatMessage != null)
			OnReceiveChatMessage(channelName, new string[] { sender }, new object[] { msg });
	}

	public void OnSubscribed(string[] channels, bool[] results)
	{
		for (int i = 0; i < channels.Length; i++)
			if (results[i] && !JoinedChannels.Contains(channels[i]))
				JoinedChannels.Add(channels[i]);
		if (OnSubscribeChannel != null)
			OnSubscribeChannel(channels, results);
	}

	public void OnUnsubscribed(string[] channels)
	{
		foreach (string c in channels)
			JoinedChannels.Remove(c);
	}

	public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
	{
		MemberStatus s;
		if (!playingOnline.TryGetValue(user, out s))
			playingOnline[user] = s = new MemberStatus();
		s.status = status;
		if (gotMessage)
			s.message = message;
	}
	#endregion

	#region Photon callbacks
	void OnJoinedRoom()
	{
		if (!chatClient.CanChat)
			return;
		JoinChannel(PhotonNetwork.room.name);
		SendJoinRoomMessage(PhotonNetwork.room.name);
	}

	void OnLeftRoom()
	{
		foreach (string c in JoinedChannels.ToArray())
			if (c != GlobalChannel && c != MyCountry && (DriftClubManager.instance == null || DriftClubManager.instance.joinedClub == null || c != DriftClubManager.instance.joinedClub.club_info.name))
				LeaveChannel(c, null);
		if (chatClient.CanChat)
			chatClient.SetOnlineStatus(StatusValues.Online);
	}
	#endregion
}
