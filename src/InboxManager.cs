/*
 * Socket events arrive on websocket-sharp's threads and only queue text lines, including the
 * made-up "::open" and "::close", into a locked list. Update drains that list on the main thread,
 * and Handle splits each line at its first colon to pick a parser. Outgoing calls go through Post,
 * which holds messages in pending until the welcome sets authenticated; OnWelcome then flushes
 * them in order and asks for friends, messages, news and gifts. The friends, conversations, news
 * and gifts live here, and the pages read them and learn of changes through the static events.
 * Each Connect moves nextConnectTime 5 s ahead, which spaces out the reconnect attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using WebSocketSharp;

/// <summary>
/// The inbox: a socket to the game server's inbox service (ws://<server>/inbox) carrying
/// "Type:json" lines. After IMAuthenticate the server answers IMWelcome (with the account's bans), then the friend list
/// (friends, requests, blocked users), the private messages, news and gifts; new messages, friends
/// coming online and server-time replies arrive while connected. Lives on a scene object that
/// stays across scenes; reconnects every 5 s while signed in.
/// </summary>
public class InboxManager : MonoBehaviour
{
	public static InboxManager instance;

	/// <summary>
	/// count is totalUnreadMsgsCount; anim asks listeners to show it as new; allNewMessage holds
	/// the messages that just arrived, and is empty when only the counts are being repeated.
	/// </summary>
	public delegate void _OnNewNotification(int count, bool anim, List<IMMessage> allNewMessage);
	public static event _OnNewNotification OnNewNotification;
	public static event Action<IMFriendOnline> OnReceiveIMFriendOnline;
	/// <summary>The friend list changed; called with the whole list, or with the entries that changed.</summary>
	public static Action<List<IMResponeFriend>> OnReceiveIMFriends;
	public static event Action<List<IMNews>> OnReceiveNews;
	public static event Action OnReceiveGifts;

	/// <summary>The server's welcome arrived on the current connection.</summary>
	public static bool WelcomeReceived = false;

	/// <summary>
	/// serverTimeMs is the last server clock reading in ms and serverTimeAt is the
	/// realtimeSinceStartup when it arrived; together they let the server clock be estimated
	/// without another round trip.
	/// </summary>
	static long serverTimeMs;
	static float serverTimeAt;

	/// <summary>Inbox server clock in seconds (0 before the first welcome).</summary>
	public static long ServerTimeInSeconds
	{
		// Example: serverTime 1000000 received at realtime 10 s and read at 12.5 s gives (1000000
		// + 2500) / 1000 = 1002 seconds; the division truncates.
		get { return serverTimeMs == 0 ? 0 : (serverTimeMs + (long)((Time.realtimeSinceStartup - serverTimeAt) * 1000f)) / 1000L; }
	}

	public bool authenticated = false;
	public List<IMResponeFriend> friends = new List<IMResponeFriend>();
	public List<IMNews> news = new List<IMNews>();
	public List<GiftRequest> gifts = new List<GiftRequest>();
	public List<InventoryItem> items = new List<InventoryItem>();
	/// <summary>
	/// Conversations keyed by the other party's id (see OtherParty), each in time order after
	/// OnMessages sorts it, then in arrival order.
	/// </summary>
	Dictionary<string, List<IMMessage>> messages = new Dictionary<string, List<IMMessage>>();

	WebSocket socket;
	/// <summary>
	/// Filled from socket threads under lock(received) and drained by Update.
	/// </summary>
	readonly List<string> received = new List<string>();
	/// <summary>
	/// Messages posted before authentication; OnWelcome flushes them and OnLogout clears them.
	/// </summary>
	readonly List<string> pending = new List<string>();
	float nextConnectTime;
	/// <summary>
	/// Sent as the "from" of IMRequestNews and updated from each reply's lastTime; "0" after a
	/// logout.
	/// </summary>
	string lastNewsTime = "0";
	const string newsReadKey = "NewsRead";

	#region protocol
	public class Authenticate { public string userID; public string accessToken; public string name; public string bundle; }
	public class WelcomeReply { public string serverTime; public string error; public bool reviewBan; public bool avatarBan; public bool giftBan; }
	public class FriendsReply { public List<IMResponeFriend> friends; }
	public class MessagesReply { public List<IMMessage> messages; }
	public class GiftsReply { public List<GiftRequest> gifts; public List<InventoryItem> items; }
	public class FriendRef { public string friendID; public string time; }
	public class MessageOut { public string to; public string toName; public string message; public string type; }
	public class SendGiftRequest { public string to; public string toName; public string productID; }
	public class ClaimGiftRequest { public long id; public int response; }
	public class Empty { }
	#endregion

	public int totalUnreadMsgsCount
	{
		// Requests and blocked users are left out, and warnings count with messages. Example: a
		// friend with 2 messages and 1 warning plus a request with 5 gives 3.
		get { return friends.Where(f => !f.isRequest && !f.isBlocked).Sum(f => f.UnReadMessageCount + f.UnReadWarningCount); }
	}

	public int totalRequestsCount
	{
		get { return friends.Count(f => f.isRequest); }
	}

	public int totalUnreadNewsCount
	{
		get { return news.Count(n => !n.read); }
	}

	public bool IsAlive
	{
		get { return socket != null && socket.ReadyState == WebSocketState.Open; }
	}

	void Awake()
	{
		// A second InboxManager loaded with a new scene destroys its own object, so the persistent
		// one keeps the connection.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			Close();
			instance = null;
		}
	}

	void Update()
	{
		// A socket found closed is dropped only once the reconnect delay has passed, so attempts
		// stay at least 5 s apart.
		if (socket != null && socket.ReadyState == WebSocketState.Closed && Time.realtimeSinceStartup >= nextConnectTime)
		{
			socket = null;
			authenticated = false;
			WelcomeReceived = false;
		}
		// No connection is tried until a user id exists.
		if (socket == null && !string.IsNullOrEmpty(ConfigFile.UserId) && Time.realtimeSinceStartup >= nextConnectTime)
		{
			Connect();
		}
		string[] lines;
		// Copy and clear under the lock, then handle outside it, so socket threads are not held
		// while handlers run.
		lock (received)
		{
			lines = received.ToArray();
			received.Clear();
		}
		foreach (string line in lines)
		{
			Handle(line);
		}
	}

	void Connect()
	{
		// Set before the URL check, so an unusable URL is also retried only every 5 s.
		nextConnectTime = Time.realtimeSinceStartup + 5f;
		string url = ConfigFile.SERVER_URL;
		if (!url.StartsWith("http"))
			return;
		url = "ws" + url.Substring(4) + "inbox";
		WebSocket ws = new WebSocket(url);
		// Each handler captures ws, so Receive can drop events from a socket that has since been
		// replaced.
		ws.OnOpen += (sender, e) => Receive(ws, "::open");
		ws.OnMessage += (sender, e) => { if (e.IsText) Receive(ws, e.Data); };
		ws.OnClose += (sender, e) => Receive(ws, "::close");
		ws.OnError += (sender, e) => Debug.LogWarning("inbox socket : " + e.Message);
		socket = ws;
		// websocket-sharp's *Async calls use delegate BeginInvoke, which .NET does not have: the
		// blocking calls run on a worker thread instead.
		System.Threading.Tasks.Task.Run(() => ws.Connect());
	}

	void Receive(WebSocket from, string line)
	{
		lock (received)
		{
			// Compared by reference; lines from an older or closed socket are discarded.
			if (from == socket)
				received.Add(line);
		}
	}

	void Close()
	{
		// socket is cleared first, so late events from the closing socket fail the check in
		// Receive.
		WebSocket ws = socket;
		socket = null;
		if (ws != null)
			System.Threading.Tasks.Task.Run(() => ws.Close());
		authenticated = false;
		WelcomeReceived = false;
	}

	/// <summary>Sends one "Type:json" line; when the socket is down it is dropped, or kept for the next connection.</summary>
	public void PostToSocket(string message, bool queueIfClosed)
	{
		// Before the welcome, only the authenticate line may go out; anything else waits in
		// pending when queueIfClosed is true, or is lost otherwise.
		if (IsAlive && (authenticated || message.StartsWith("IMAuthenticate:")))
		{
			socket.Send(message);
		}
		else if (queueIfClosed)
		{
			pending.Add(message);
		}
	}

	void Post(string type, object data)
	{
		PostToSocket(type + ":" + JsonMapper.ToJson(data), true);
	}

	void Handle(string line)
	{
		if (line == "::open")
		{
			// Not queued: a stale authenticate must not be replayed, because each new connection
			// sends its own on "::open".
			PostToSocket("IMAuthenticate:" + JsonMapper.ToJson(new Authenticate
			{
				userID = ConfigFile.UserId,
				accessToken = ConfigFile.UserToken,
				name = PlayerPrefsWrapper.GetString("playerName", string.Empty),
				bundle = GameConfig.bundleIdentifier
			}), false);
			return;
		}
		if (line == "::close")
		{
			socket = null;
			authenticated = false;
			WelcomeReceived = false;
			return;
		}
		// Split at the first colon only, so colons inside the JSON stay in it; a line with no
		// colon is ignored.
		int colon = line.IndexOf(':');
		if (colon < 0)
			return;
		string type = line.Substring(0, colon);
		string json = line.Substring(colon + 1);
		// Only JsonException is caught: a malformed line is logged and dropped, and the rest of
		// the batch is still handled.
		try
		{
			switch (type)
			{
			case "IMWelcome": OnWelcome(JsonMapper.ToObject<WelcomeReply>(json)); break;
			case "IMResponeFriends": OnFriends(JsonMapper.ToObject<FriendsReply>(json).friends); break;
			case "IMResponeMessages": OnMessages(JsonMapper.ToObject<MessagesReply>(json).messages); break;
			case "IMMessage": OnMessage(JsonMapper.ToObject<IMMessage>(json)); break;
			case "IMFriendOnline": OnFriendOnline(JsonMapper.ToObject<IMFriendOnline>(json)); break;
			case "IMResponeNews": OnNews(JsonMapper.ToObject<IMResponeNews>(json)); break;
			case "IMResponeGifts": OnGifts(JsonMapper.ToObject<GiftsReply>(json)); break;
			case "IMGetServerTimeReply":
				SpeedHackChecker.IMGetServerTimeReply r1 = JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply>(json);
				OnServerTime(r1.serverTime, r1.speedHacker, false);
				break;
			case "IMGetServerTimeReply2":
				SpeedHackChecker.IMGetServerTimeReply2 r2 = JsonMapper.ToObject<SpeedHackChecker.IMGetServerTimeReply2>(json);
				OnServerTime(r2.serverTime, r2.speedHacker, true);
				break;
			default: Debug.LogWarning("inbox : unknown message " + type); break;
			}
		}
		catch (JsonException e)
		{
			Debug.LogError("inbox parse error " + e.Message + " : " + line);
		}
	}

	void OnWelcome(WelcomeReply reply)
	{
		// A refused welcome leaves authenticated false, so queued messages stay in pending and
		// nothing is requested.
		if (!string.IsNullOrEmpty(reply.error))
		{
			Debug.LogError("inbox authentication refused : " + reply.error);
			return;
		}
		SetServerTime(reply.serverTime);
		// The account's bans as the server keeps them (set by an admin's player_inspect_action).
		PlayerConfig.reviewBan = reply.reviewBan;
		PlayerConfig.avatarBan = reply.avatarBan;
		PlayerConfig.giftBan = reply.giftBan;
		authenticated = true;
		WelcomeReceived = true;
		// Iterating a snapshot, because PostToSocket can add back to pending if the socket drops
		// meanwhile.
		string[] waiting = pending.ToArray();
		pending.Clear();
		foreach (string m in waiting)
			PostToSocket(m, true);
		// authenticated is already true here, so these go out at once while the socket is open.
		Post("IMRequestFriends", new Empty());
		Post("IMRequestMessages", new Empty());
		Post("IMRequestNews", new IMRequestNews { from = lastNewsTime, to = string.Empty });
		Post("IMRequestGifts", new Empty());
	}

	static void SetServerTime(string ms)
	{
		long t;
		// An unparsable time keeps the previous reading.
		if (long.TryParse(ms, out t))
		{
			serverTimeMs = t;
			serverTimeAt = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// second tells which of SpeedHackChecker's two requests this answers: it stamps that request's
	/// time and clears that request's wait flag.
	/// </summary>
	void OnServerTime(string serverTime, bool speedHacker, bool second)
	{
		SetServerTime(serverTime);
		if (speedHacker)
			GuiManager.ShowSpeedHackDetected();
		if (second)
			SpeedHackChecker.lastPostedMesg2Time = Time.realtimeSinceStartup;
		else
			SpeedHackChecker.lastPostedMesg1Time = Time.realtimeSinceStartup;
		if (SpeedHackChecker.Instance != null)
		{
			if (second)
				SpeedHackChecker.Instance.waitServerReply2 = false;
			else
				SpeedHackChecker.Instance.waitServerReply = false;
		}
	}

	void OnFriends(List<IMResponeFriend> list)
	{
		// A missing list counts as no friends.
		list = list ?? new List<IMResponeFriend>();
		// Downloads already made for a friend are kept.
		foreach (IMResponeFriend f in list)
		{
			// Matched by friendID against the list being replaced; imageDownloading and
			// downloadingProfile are not carried over.
			IMResponeFriend old = GetFriendById(f.friendID);
			if (old == null)
				continue;
			f.image = old.image;
			f.imageDownloaded = old.imageDownloaded;
			f.country = old.country;
			f.flagDownloaded = old.flagDownloaded;
			f.pInfo = old.pInfo;
		}
		// The whole list is replaced, so entries held elsewhere are no longer in friends.
		friends = list;
		if (OnReceiveIMFriends != null)
			OnReceiveIMFriends(friends);
		SetInboxNotification(false);
	}

	void OnMessages(List<IMMessage> list)
	{
		messages.Clear();
		// Sorted so each conversation ends with its newest message, which GetUserLastMessage
		// returns; unparsable times count as 0 and sort first.
		foreach (IMMessage m in (list ?? new List<IMMessage>()).OrderBy(x => x.timeInLong))
			AddToConversation(m);
		SetInboxNotification(false);
	}

	string OtherParty(IMMessage m)
	{
		// A message the player sent is filed under its receiver, and any other message under its
		// sender.
		return m.userID == ConfigFile.UserId ? m.to : m.userID;
	}

	void AddToConversation(IMMessage m)
	{
		string other = OtherParty(m);
		List<IMMessage> conversation;
		if (!messages.TryGetValue(other, out conversation))
			messages[other] = conversation = new List<IMMessage>();
		conversation.Add(m);
	}

	void OnMessage(IMMessage m)
	{
		AddToConversation(m);
		// Looked up by sender; a message from someone not listed adds a new online entry so the
		// pages can show it.
		IMResponeFriend f = GetFriendById(m.userID);
		if (f == null)
		{
			f = new IMResponeFriend { friendID = m.userID, name = m.name, isOnline = true };
			friends.Add(f);
			if (OnReceiveIMFriends != null)
				OnReceiveIMFriends(friends);
		}
		if (m.type == "banWarning")
			f.UnReadWarningCount++;
		else
			f.UnReadMessageCount++;
		f.lastNewMsgTime = m.time;
		if (OnNewNotification != null)
			OnNewNotification(totalUnreadMsgsCount, true, new List<IMMessage> { m });
	}

	void OnFriendOnline(IMFriendOnline notice)
	{
		IMResponeFriend f = GetFriendById(notice.friendID);
		if (f != null)
			f.isOnline = notice.isOnline;
		if (OnReceiveIMFriendOnline != null)
			OnReceiveIMFriendOnline(notice);
	}

	void OnNews(IMResponeNews reply)
	{
		List<string> read = ReadNews();
		foreach (IMNews n in reply.news ?? new List<IMNews>())
		{
			// Read state comes from the ids kept in PlayerPrefs, not from the server.
			n.read = read.Contains(n.id);
			// An id seen before is replaced by the new copy, so repeated replies do not duplicate
			// news.
			news.RemoveAll(x => x.id == n.id);
			news.Add(n);
		}
		news = news.OrderByDescending(n => n.creationTimeInLong()).ToList();
		if (!string.IsNullOrEmpty(reply.lastTime))
			lastNewsTime = reply.lastTime;
		if (OnReceiveNews != null)
			OnReceiveNews(news);
	}

	void OnGifts(GiftsReply reply)
	{
		// Both lists are replaced, including the local gifts SendGift added.
		gifts = reply.gifts ?? new List<GiftRequest>();
		items = reply.items ?? new List<InventoryItem>();
		if (OnReceiveGifts != null)
			OnReceiveGifts();
	}

	static List<string> ReadNews()
	{
		string saved = PlayerPrefsWrapper.GetString(newsReadKey, string.Empty);
		return string.IsNullOrEmpty(saved) ? new List<string>() : JsonMapper.ToObject<List<string>>(saved);
	}

	#region what the pages call
	public IMResponeFriend GetFriendById(string friendID)
	{
		return friends.Find(f => f.friendID == friendID);
	}

	public List<IMMessage> GetUserMessages(string friendID)
	{
		List<IMMessage> conversation;
		// A known friend gets the live list, so later messages appear in it; an unknown one gets a
		// new empty list that is not stored.
		return messages.TryGetValue(friendID, out conversation) ? conversation : new List<IMMessage>();
	}

	public IMMessage GetUserLastMessage(string friendID)
	{
		List<IMMessage> conversation;
		return messages.TryGetValue(friendID, out conversation) && conversation.Count > 0 ? conversation[conversation.Count - 1] : null;
	}

	/// <summary>Sends a private message; it shows in the conversation at once.</summary>
	public void SendIMessage(string toID, string toName, string message, string type)
	{
		if (string.IsNullOrEmpty(message))
			return;
		Post("IMSendMessage", new MessageOut { to = toID, toName = toName, message = message, type = type });
		// Local echo; its time is the estimated inbox clock in ms when known, otherwise
		// NetworkLobby.ServerTime.
		AddToConversation(new IMMessage
		{
			userID = ConfigFile.UserId,
			name = PlayerPrefsWrapper.GetString("playerName", string.Empty),
			to = toID,
			message = message,
			time = (ServerTimeInSeconds > 0 ? ServerTimeInSeconds * 1000L : NetworkLobby.ServerTime).ToString(),
			type = type
		});
	}

	/// <summary>The player opened the conversation: its messages count as read.</summary>
	public void MarkMessagesAsRead(string friendID)
	{
		IMResponeFriend f = GetFriendById(friendID);
		// Nothing is posted when nothing is unread.
		if (f == null || (f.UnReadMessageCount == 0 && f.UnReadWarningCount == 0))
			return;
		f.UnReadMessageCount = 0;
		f.UnReadWarningCount = 0;
		Post("IMReadMessages", new FriendRef { friendID = friendID });
		SetInboxNotification(false);
	}

	public void AcceptFriendRequest(string friendID)
	{
		Post("IMAcceptFriend", new FriendRef { friendID = friendID });
		IMResponeFriend f = GetFriendById(friendID);
		if (f != null)
			f.isRequest = false;
		FriendsChanged();
	}

	public void DeleteFriendRequest(string friendID)
	{
		Post("IMDeleteFriendRequest", new FriendRef { friendID = friendID });
		// Only the request entry is removed; a friend entry with the same id stays.
		friends.RemoveAll(f => f.friendID == friendID && f.isRequest);
		FriendsChanged();
	}

	public void UnBlockFriend(string friendID)
	{
		Post("IMUnBlockFriend", new FriendRef { friendID = friendID });
		friends.RemoveAll(f => f.friendID == friendID && f.isBlocked);
		FriendsChanged();
	}

	/// <summary>Deletes the conversation up to the given time (ms).</summary>
	public void DeleteFriendChat(string friendID, string time)
	{
		Post("IMDeleteFriendChat", new FriendRef { friendID = friendID, time = time });
		long until;
		List<IMMessage> conversation;
		if (messages.TryGetValue(friendID, out conversation))
		{
			// Messages at or before the time are removed; an unparsable time clears the whole
			// conversation.
			if (long.TryParse(time, out until))
				conversation.RemoveAll(m => m.timeInLong <= until);
			else
				conversation.Clear();
		}
		IMResponeFriend f = GetFriendById(friendID);
		if (f != null)
		{
			f.UnReadMessageCount = 0;
			f.UnReadWarningCount = 0;
		}
	}

	void FriendsChanged()
	{
		if (OnReceiveIMFriends != null)
			OnReceiveIMFriends(friends);
		SetInboxNotification(false);
	}

	public void MarkNewsAsRead(IMNews item)
	{
		if (item == null || item.read)
			return;
		item.read = true;
		List<string> read = ReadNews();
		read.Add(item.id);
		PlayerPrefsWrapper.SetString(newsReadKey, JsonMapper.ToJson(read));
		Post("IMUserNewsRead", new IMUserNewsRead { newsID = item.id });
	}

	/// <summary>Tells the listeners the unread count again (anim: show it as new).</summary>
	public void SetInboxNotification(bool anim)
	{
		if (OnNewNotification != null)
			OnNewNotification(totalUnreadMsgsCount, anim, new List<IMMessage>());
	}

	public void SendGift(GiftRequest request)
	{
		Post("IMSendGift", new SendGiftRequest { to = request.to, toName = request.toName, productID = request.productID });
		// The local copy shows as pending at once until the next gifts reply replaces the list.
		request.status = (int)GiftStatus.STATUS_PENDING;
		request.time = NetworkLobby.ServerTime.ToString();
		gifts.Add(request);
		if (OnReceiveGifts != null)
			OnReceiveGifts();
	}

	public void ClaimGift(long id, int response)
	{
		Post("IMClaimGift", new ClaimGiftRequest { id = id, response = response });
		GiftRequest gift = gifts.Find(g => g.id == id);
		if (gift != null)
			gift.status = (int)(response == (int)IMResponseButton.ACCEPT ? GiftStatus.STATUS_ACCEPTED : GiftStatus.STATUS_REFUSED);
		if (OnReceiveGifts != null)
			OnReceiveGifts();
	}

	public void RequestGifts()
	{
		Post("IMRequestGifts", new Empty());
	}

	/// <summary>The account changed: everything of the old one goes, and the next connection signs in anew.</summary>
	public void OnLogout()
	{
		Close();
		pending.Clear();
		friends.Clear();
		messages.Clear();
		news.Clear();
		gifts.Clear();
		items.Clear();
		lastNewsTime = "0";
		// Zero lets Update connect on its next frame once a user id is set.
		nextConnectTime = 0f;
		if (OnReceiveIMFriends != null)
			OnReceiveIMFriends(friends);
		SetInboxNotification(false);
	}
	#endregion
}
