/*
 * Renders a scrollable chat log by recycling a fixed pool of ChatIcon rows over a list of
 * messages. LoadChat turns incoming ChatMessageV2, ChatMessage or IMMessage objects into fresh
 * ChatMessage copies. It measures each copy's line count by rendering it into the first row, then
 * expands the list so each message is preceded by one null placeholder per line. Drag turns
 * pointer, wheel or arrow deltas into a top-slot index plus a sub-row offset and rotates the
 * pooled rows. updateMessagesList then binds and positions the rows from that index. While enabled
 * and not in game, the view also keeps a sorted room list refreshed for its rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public class ChatView : MonoBehaviour
{
	/// <summary>
	/// Holds messages, a next-update value, a reset flag and an error string together; no method
	/// here reads or writes it.
	/// </summary>
	private class SupportRespond
	{
		public ChatMessage[] Messages;

		public int NextUpdate;

		public bool Reset;

		public string Error;
	}

	/// <summary>
	/// Cached by the instance getter and cleared in OnDisable, so the next access searches the
	/// scene again.
	/// </summary>
	private static ChatView _instance;

	/// <summary>
	/// Number of slots in supportMessages, placeholders included, as set by DoFilling; Drag and the
	/// scrollbar math compare it with rowsCount.
	/// </summary>
	public int count = 100;

	public int rowsCount = 5;

	/// <summary>
	/// Seconds Update waits before starting SendUserText; OnEnable and DoSend both reset the timer
	/// to this value.
	/// </summary>
	public float updateInterval = 5f;

	public string DownLoadedText;

	public List<ChatIcon> children = new List<ChatIcon>();

	public UIInputDynamic userInput;

	/// <summary>
	/// Slot in supportMessages shown at the top, kept by Drag within 0 to count - rowsCount.
	/// </summary>
	public int index;

	/// <summary>
	/// Non-null entries in supportMessages, meaning real messages without their placeholders.
	/// </summary>
	public int realCount;

	public float updateTimer;

	public GameObject iconPrefab;

	public UIScrollBar scrollbar;

	/// <summary>
	/// x is the horizontal position given to every row; y is the row height, which Drag uses as its
	/// scroll step and updateMessagesList uses for vertical placement.
	/// </summary>
	public Vector3 cellSize;

	/// <summary>
	/// Per-axis factor applied to every drag delta before it moves the view.
	/// </summary>
	public Vector2 uiScale = Vector2.one;

	/// <summary>
	/// Expanded message list: each message is preceded by linesCount null entries, so a message
	/// spans linesCount + 1 slots.
	/// </summary>
	public List<ChatMessage> supportMessages = new List<ChatMessage>();

	private GuiManager gui;

	public bool InGame;

	public UILabel GlobalChatLabel;

	public UILabel GameChatLabel;

	public UICamera chatCamera;

	public UIDragChatView chatDrag;

	public Transform bigTL;

	public Transform bigBR;

	public Transform smallTL;

	public Transform smallBR;

	public Transform smallBG;

	public float bigCameraSize = 1f;

	public float smallCameraSize = 1.3f;

	public Collider bigChatCollider;

	public Collider smallChatCollider;

	public GameObject anchor;

	private string myProfileName;

	private string userInputMsg = string.Empty;

	public bool showShortMessage;

	public List<RoomInfo> rooms = new List<RoomInfo>();

	public List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

	private string starTime = string.Empty;

	private float lastScrollValue;

	private bool downloadingNews;

	public bool ShowInviteButton;

	public bool ShowMuteButton;

	public bool ShowPMButton;

	public bool selectedIsNull;

	private string scrollAxisName = "Mouse ScrollWheel";

	public float scrollSpeed = 200f;

	public static ChatView instance
	{
		get
		{
			// Lazily finds the first ChatView in the scene; it can still return null if none is
			// active.
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<ChatView>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		// Starting the timer full lets the first Update tick trigger SendUserText right away.
		updateTimer = updateInterval;
		StartCoroutine(NetworkLobby.getServerTime());
	}

	private void Start()
	{
	}

	public void Init()
	{
		myProfileName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
	}

	private void OnEnable()
	{
		Init();
		updateTimer = updateInterval;
		// Re-arms the Update timer, which stops counting once it has fired.
		downloadingNews = false;
		if ((bool)scrollbar)
		{
			scrollbar.onChange += OnScrollBarChange;
		}
		if (NetworkLobby.UseWebRooms)
		{
			if (!InGame)
			{
				NetworkLobby.DoFetchingWebRooms(onRoomsUpdate);
			}
		}
		else if (!InGame)
		{
			// Started by name so OnDisable can stop it with StopCoroutine(string), which only
			// stops coroutines started by name.
			StartCoroutine("DoFetchingRooms");
		}
	}

	private void OnDisable()
	{
		_instance = null;
		StopCoroutine("SendUserText");
		if ((bool)scrollbar)
		{
			scrollbar.onChange -= OnScrollBarChange;
		}
		if (NetworkLobby.UseWebRooms)
		{
			NetworkLobby.StopFetchingWebRooms(onRoomsUpdate);
		}
		else
		{
			StopCoroutine("DoFetchingRooms");
		}
	}

	private void OnDestroy()
	{
		Debug.Log("On Destroy");
	}

	/// <summary>
	/// Connects to Photon if needed and polls every 0.2 s until the client is connected and has
	/// joined the lobby. After that it loops forever: it waits in 1 s steps while the room list is
	/// empty, otherwise refreshes and pauses 2 s.
	/// </summary>
	private IEnumerator DoFetchingRooms()
	{
		if (NetworkLobby.RequireConnection())
		{
			PhotonNetwork.ConnectUsingSettings(NetworkLobby.photonVersion);
		}
		while (!PhotonNetwork.connected)
		{
			yield return new WaitForSeconds(0.2f);
		}
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			yield return new WaitForSeconds(0.2f);
		}
		while (true)
		{
			while (PhotonNetwork.GetRoomList().Length == 0)
			{
				yield return new WaitForSeconds(1f);
			}
			onRoomsUpdate();
			yield return new WaitForSeconds(2f);
		}
	}

	/// <summary>
	/// Refreshes whichever room list matches the current mode, then asks every pooled row to redraw
	/// its room data.
	/// </summary>
	private void onRoomsUpdate()
	{
		if (NetworkLobby.UseWebRooms)
		{
			NetworkLobby.getSortedRoomsList(ref webRooms);
		}
		else
		{
			NetworkLobby.getSortedRoomsList(ref rooms);
		}
		if (children == null)
		{
			return;
		}
		for (int i = 0; i < children.Count; i++)
		{
			children[i].UpdateRoom();
		}
	}

	private void DoSend()
	{
		// Moves a non-empty input into userInputMsg, clears the field and resets the send timer;
		// empty input changes nothing.
		if (!string.IsNullOrEmpty(userInput.text))
		{
			userInputMsg = userInput.text;
			userInput.text = string.Empty;
			updateTimer = updateInterval;
		}
	}

	private void OnScrollBarChange(UIScrollBar sb)
	{
	}

	private void updateMessagesList()
	{
		// Rows start one slot above the top index (rowOffset -1), so a partly scrolled-in row
		// above the view is also filled.
		int messageIndex = index - 1;
		int rowOffset = -1;
		for (int i = 0; i < children.Count; i++)
		{
			if (supportMessages.Count > messageIndex && messageIndex >= 0)
			{
				ChatMessage chatMessage = supportMessages[messageIndex];
				if (chatMessage == null)
				{
					// Null placeholders consume no row: undoing the increment reuses the same
					// child for the next slot, while messageIndex and rowOffset still advance.
					i--;
				}
				else
				{
					children[i].setChatMessage(chatMessage, messageIndex + 1);
					// Centers a multi-line message over the placeholder rows above it, e.g. row
					// height 20, rowOffset 2, linesCount 2 gives y = -20 * (2 - 1) = -20.
					children[i].transform.localPosition = new Vector3(cellSize.x, (0f - cellSize.y) * ((float)rowOffset - (float)chatMessage.linesCount * 0.5f), children[i].transform.localPosition.z);
				}
			}
			else
			{
				// Slots past either end of the list get a null message, which the row uses to show
				// as empty.
				children[i].setChatMessage(null, messageIndex + 1);
			}
			messageIndex++;
			rowOffset++;
		}
		if ((bool)scrollbar)
		{
			if (count > rowsCount)
			{
				// e.g. rowsCount 5 and count 20 give a bar size of 0.25, and index 3 gives a
				// target value of 3 / 15 = 0.2.
				float barSize = (float)rowsCount / (float)count;
				scrollbar.barSize = barSize;
				float scrollValue = (float)index / (float)(count - rowsCount);
				// Mathf.Lerp clamps its t to 1, so once Time.time passes one second the bar takes
				// the target value directly.
				scrollbar.scrollValue = Mathf.Lerp(scrollbar.scrollValue, scrollValue, Time.time);
			}
			else
			{
				scrollbar.barSize = 1f;
				scrollbar.scrollValue = 0f;
			}
		}
	}

	private void DoFilling()
	{
		realCount = 0;
		for (int i = 0; i < supportMessages.Count; i++)
		{
			if (supportMessages[i] != null)
			{
				realCount++;
			}
		}
		// count includes placeholders, so scroll limits work in line slots rather than messages;
		// the zero drag then re-clamps index and redraws.
		count = supportMessages.Count;
		Drag(Vector2.zero);
	}

	public void ClearView()
	{
		supportMessages.Clear();
		// Loading an empty array leaves count at 0, so Drag resets index and offset and every row
		// shows empty.
		LoadChat(string.Empty, new string[0], new object[0]);
	}

	public void LoadChat(ChatChannel chatChannel, LanguageCode lang)
	{
		supportMessages.Clear();
		LoadChat(chatChannel.Name, chatChannel.Senders.ToArray(), chatChannel.Messages.ToArray(), lang);
	}

	public void LoadChat(ChatChannel chatChannel)
	{
		supportMessages.Clear();
		StartCoroutine(waitLoading(chatChannel.Name, chatChannel.Senders.ToArray(), chatChannel.Messages.ToArray()));
	}

	public void LoadChat(string chatName, ChatChannel chatChannel1, ChatChannel chatChannel2)
	{
		supportMessages.Clear();
		// Merges two channels with chatChannel1's senders and messages first; either channel or
		// its lists may be null.
		List<string> senders = new List<string>();
		if (chatChannel1 != null && chatChannel1.Senders != null)
		{
			senders.AddRange(chatChannel1.Senders);
		}
		if (chatChannel2 != null && chatChannel2.Senders != null)
		{
			senders.AddRange(chatChannel2.Senders);
		}
		List<object> messages = new List<object>();
		if (chatChannel1 != null && chatChannel1.Messages != null)
		{
			messages.AddRange(chatChannel1.Messages);
		}
		if (chatChannel2 != null && chatChannel2.Messages != null)
		{
			messages.AddRange(chatChannel2.Messages);
		}
		StartCoroutine(waitLoading(chatName, senders.ToArray(), messages.ToArray()));
	}

	private IEnumerator waitLoading(string channelName, string[] senders, object[] messages)
	{
		for (int i = 0; i < messages.Length; i++)
		{
			ChatMessage chatMessage = (ChatMessage)messages[i];
			if (chatMessage != null)
			{
				// Waits frame by frame until each non-null message reports loaded, so line counts
				// are measured on complete content.
				while (!chatMessage.GetIsLoaded())
				{
					yield return null;
				}
			}
		}
		LoadChat(channelName, senders, messages);
	}

	public void LoadIMChat(List<IMMessage> iMsgs)
	{
		supportMessages.Clear();
		// IM loads pass no channel name or senders; only the message array is used.
		LoadChat(null, null, iMsgs.ToArray());
	}

	public void LoadChat(string channelName, string[] senders, object[] messages, LanguageCode lang = LanguageCode.EN)
	{
		if (children.Count == 0)
		{
			Debug.LogError("---ATTENTION : CHIDLREN COUNT IS 0");
			Init();
		}
		for (int i = 0; i < messages.Length; i++)
		{
			object obj = messages[i];
			if (obj == null)
			{
				continue;
			}
			if (obj.GetType() == typeof(ChatMessageV2))
			{
				ChatMessageV2 cmsg = (ChatMessageV2)obj;
				if (ChatManager.Instance.MutedFriends.Contains(cmsg.SenderId))
				{
					continue;
				}
				// The id compared against sender and receiver gets a fixed suffix when the app's
				// bundle identifier equals one specific value.
				string ownChatId = ConfigFile.UserId;
				if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				{
					ownChatId += "_#$_com.norvotor.driftwars";
				}
				// Keeps broadcast messages (no receiver) and private messages sent by or to this
				// user; all others are skipped.
				if (string.IsNullOrEmpty(cmsg.ReceiverId) || cmsg.SenderId == ownChatId || cmsg.ReceiverId == ownChatId)
				{
					lock (cmsg)
					{
						ChatMessageV2 chatMessage = new ChatMessageV2();
						chatMessage.SetIsLoaded(cmsg.GetIsLoaded());
						chatMessage.SenderId = cmsg.SenderId;
						chatMessage.SenderName = cmsg.SenderName;
						chatMessage.Message = cmsg.Message;
						// Source times are milliseconds; e.g. "1699000000123" becomes
						// "1699000000". long.Parse throws on a non-numeric time.
						chatMessage.TimeInSeconds = (long.Parse(cmsg.Time) / 1000L).ToString();
						// The first pooled row measures the message: rendering into it yields the
						// line count stored on the copy.
						children[0].setChatMessage(chatMessage, i);
						chatMessage.linesCount = mathUtiles.ToInt(children[0].linesCount);
						chatMessage.ReceiverId = cmsg.ReceiverId;
						chatMessage.ReceiverName = cmsg.ReceiverName;
						chatMessage.badge = cmsg.badge;
						chatMessage.Type = cmsg.Type;
						chatMessage.RefreshJoinMessage(false, false);
						if (cmsg.Type == ChatMessageType.JoinGameMessage && cmsg.SenderId != ConfigFile.UserId)
						{
							ChatManager.Instance.chatClient.AddFriends(new string[1] { cmsg.SenderId });
						}
						// Each message is inserted at the front, so the output order is the
						// reverse of the input array.
						supportMessages.Insert(0, chatMessage);
					}
				}
				continue;
			}
			if (obj.GetType() == typeof(ChatMessage))
			{
				ChatMessage cmsg = (ChatMessage)obj;
				lock (cmsg)
				{
					if (ChatManager.Instance.MutedFriends.Contains(cmsg.SenderId))
					{
						continue;
					}
					ChatMessage chatMessage = new ChatMessage();
					chatMessage.SetIsLoaded(cmsg.GetIsLoaded());
					chatMessage.SenderId = cmsg.SenderId;
					chatMessage.SenderName = cmsg.SenderName;
					chatMessage.Message = cmsg.Message;
					chatMessage.badge = cmsg.badge;
					chatMessage.TimeInSeconds = (long.Parse(cmsg.Time) / 1000L).ToString();
					children[0].setChatMessage(chatMessage, i);
					chatMessage.linesCount = mathUtiles.ToInt(children[0].linesCount);
					supportMessages.Insert(0, chatMessage);
					chatMessage.SetData(cmsg.GetData());
					continue;
				}
			}
			// Only the exact types ChatMessageV2, ChatMessage and IMMessage are converted; any
			// other object is skipped.
			if (!(obj.GetType() == typeof(IMMessage)))
			{
				continue;
			}
			IMMessage imMessage = (IMMessage)obj;
			lock (imMessage)
			{
				ChatMessage chatMessage = new ChatMessage
				{
					SenderId = imMessage.userID,
					SenderName = imMessage.name
				};
				if (chatMessage.SenderId.Equals(ConfigFile.UserId))
				{
					// The user's own IM messages show the locally stored profile name instead of
					// the name carried by the message.
					chatMessage.SenderName = myProfileName;
				}
				chatMessage.Message = imMessage.message;
				chatMessage.TimeInSeconds = (long.Parse(imMessage.time) / 1000L).ToString();
				children[0].setChatMessage(chatMessage, i);
				chatMessage.linesCount = mathUtiles.ToInt(children[0].linesCount);
				supportMessages.Insert(0, chatMessage);
			}
		}
		// Existing nulls are dropped and regenerated, so re-expanding an already expanded list
		// still leaves one set of placeholders per message. For example, A with 1 line and B with
		// 2 give [null, A, null, null, B], with A.previewsLines 0 and B.previewsLines 1.
		List<ChatMessage> expandedMessages = new List<ChatMessage>();
		int previousLines = 0;
		for (int j = 0; j < supportMessages.Count; j++)
		{
			if (supportMessages[j] == null)
			{
				continue;
			}
			for (int k = 0; k < supportMessages[j].linesCount; k++)
			{
				expandedMessages.Add(null);
			}
			expandedMessages.Add(supportMessages[j]);
			supportMessages[j].previewsLines = previousLines;
			previousLines += supportMessages[j].linesCount;
		}
		supportMessages.Clear();
		supportMessages.AddRange(expandedMessages);
		DoFilling();
	}

	public void ResetView()
	{
		index = 0;
		// The large scaled delta is walked off one row at a time with index held at 0, and the top
		// clamp then sets the offset to 0, leaving the view at its first row.
		Drag(new Vector2(1000f, -1000f));
	}

	private IEnumerator SendUserText()
	{
		// Ends immediately, so an Update trigger has no further effect.
		yield break;
	}

	public void Update()
	{
		float axis = Input.GetAxis(scrollAxisName);
		if (axis != 0f)
		{
			// The wheel axis is negated, so scrolling one way moves the offset opposite to the
			// wheel value before scaling.
			Drag(new Vector2(0f, (0f - axis) * scrollSpeed));
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			Drag(new Vector2(0f, 0.1f * scrollSpeed));
		}
		else if (Input.GetKey(KeyCode.UpArrow))
		{
			Drag(new Vector2(0f, -0.1f * scrollSpeed));
		}
		if (!downloadingNews)
		{
			updateTimer += Time.deltaTime;
			if (updateTimer > updateInterval)
			{
				// Nothing in this class sets downloadingNews back to false except OnEnable, so the
				// timer fires once per enable.
				downloadingNews = true;
				StartCoroutine(SendUserText());
			}
		}
	}

	public void Drag(Vector2 delta)
	{
		Vector2 scaledDelta = Vector2.Scale(delta, uiScale);
		// The view's own local y holds the sub-row scroll offset, which is added to the new delta.
		float offsetY = base.transform.localPosition.y + scaledDelta.y;
		if (count > rowsCount)
		{
			// Each full row height of offset moves index by one in the offset's sign. For example,
			// with height 20 an offset of 45 runs twice, moving index by 2 and leaving 5.
			while (cellSize.y > 0f && Mathf.Abs(offsetY) > cellSize.y)
			{
				int topSlot = index;
				index = Mathf.Clamp(index + ((!(offsetY > 0f)) ? (-1) : 1), 0, count - rowsCount);
				int step = index - topSlot;
				if (step != 0)
				{
					topSlot = Mathf.Clamp(index, 0, count - rowsCount);
					// Rotation happens only when the new top slot holds a real message, so
					// scrolling across placeholders leaves the row order unchanged.
					selectedIsNull = topSlot >= supportMessages.Count || supportMessages[topSlot] == null;
					if (!selectedIsNull)
					{
						if (step > 0)
						{
							// Scrolling forward moves the first pooled row to the end so it can be
							// reused for the slot coming into view; scrolling back does the
							// reverse.
							ChatIcon firstRow = children[0];
							children.Remove(firstRow);
							children.Add(firstRow);
						}
						else
						{
							ChatIcon lastRow = children[children.Count - 1];
							children.Remove(lastRow);
							children.Insert(0, lastRow);
						}
					}
				}
				offsetY = Mathf.MoveTowards(offsetY, 0f, cellSize.y);
			}
			// At either end the offset may not overshoot past the first or last row.
			if (index == 0)
			{
				offsetY = Mathf.Max(offsetY, 0f);
			}
			if (index >= count - rowsCount)
			{
				offsetY = Mathf.Min(offsetY, 0f);
			}
		}
		else
		{
			// When everything fits in rowsCount rows there is no scrolling, so index and offset
			// are pinned to zero.
			index = 0;
			offsetY = 0f;
		}
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, offsetY, base.transform.localPosition.z);
		updateMessagesList();
	}

	public void Scroll(float delta)
	{
	}

	public void HideAllChatOptions()
	{
		ChatIcon[] componentsInChildren = GetComponentsInChildren<ChatIcon>();
		foreach (ChatIcon chatIcon in componentsInChildren)
		{
			// SendMessage calls HideMessageOptions on every component of each row's object,
			// including inactive-child rows found by GetComponentsInChildren.
			chatIcon.gameObject.SendMessage("HideMessageOptions");
		}
	}
}
