/*
 * Feeds one chat channel from ChatManager into a ChatView. On enable it subscribes to ChatManager
 * events and picks a channel key; the Game room type stores under the Global key. It then loads
 * any cached messages. Incoming messages reload the view, and each load schedules a zero-offset
 * drag 0.1 s later to refresh the layout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChatViewer : MonoBehaviour
{
	public ChatRoom.RoomType room;

	public ChatView chatView;

	private string channel;

	private void OnEnable()
	{
		ChatManager.OnReceiveChatMessage += OnReceiveChatMessage;
		ChatManager.OnSubscribeChannel += OnSubscribeChannel;
		// Game rooms have no channel name of their own here, so their messages go under the Global
		// key.
		channel = ((room != ChatRoom.RoomType.Game) ? room.ToString() : ChatRoom.RoomType.Global.ToString());
		LoadChat();
	}

	private void OnDisable()
	{
		ChatManager.OnReceiveChatMessage -= OnReceiveChatMessage;
		ChatManager.OnSubscribeChannel -= OnSubscribeChannel;
	}

	private void LoadChat()
	{
		if (ChatManager.Instance.chatMsgs.ContainsKey(channel))
		{
			List<object> list = ChatManager.Instance.chatMsgs[channel];
			chatView.LoadChat(channel, null, list.ToArray());
			Invoke("Drag", 0.1f);
		}
	}

	private void Drag()
	{
		chatView.Drag(Vector2.zero);
	}

	private void OnReceiveChatMessage(string channelName, string[] senders, object[] messages)
	{
		if (chatView == null)
		{
			Debug.LogError("chatView == null");
		}
		else
		{
			// For the Game room a message counts only if it is for the Photon room currently
			// joined. It is appended to the cache under the Global key, or creates that entry.
			if (room == ChatRoom.RoomType.Game && PhotonNetwork.room != null && PhotonNetwork.room.name == channelName)
			{
				if (ChatManager.Instance.chatMsgs.ContainsKey(channel))
				{
					List<object> list = ChatManager.Instance.chatMsgs[channel];
					list.AddRange(messages.ToList());
				}
				else
				{
					ChatManager.Instance.chatMsgs.Add(channel, messages.ToList());
				}
				chatView.LoadChat(channel, senders, messages);
				Invoke("Drag", 0.1f);
				return;
			}
			// Other rooms accept only messages whose channel name equals this viewer's key;
			// anything else is ignored.
			if (!string.IsNullOrEmpty(channelName) && channelName.Equals(channel))
			{
				chatView.LoadChat(channelName, senders, messages);
				Invoke("Drag", 0.1f);
				return;
			}
		}
	}

	private void OnSubscribeChannel(string[] channels, bool[] results)
	{
	}
}
