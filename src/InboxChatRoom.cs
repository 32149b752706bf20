using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A private conversation with one friend: the messages in a ChatView, new ones as they arrive,
/// and an input to answer. Opening it marks the conversation as read.
/// </summary>
public class InboxChatRoom : MonoBehaviour
{
	public ChatView chatView;
	public UIInput userInput;
	public UILabel friendName;

	IMResponeFriend friend;

	void OnEnable()
	{
		InboxManager.OnNewNotification += OnNewNotification;
	}

	void OnDisable()
	{
		InboxManager.OnNewNotification -= OnNewNotification;
	}

	public void LoadChat(IMResponeFriend frnd, List<IMMessage> messages)
	{
		friend = frnd;
		if (friendName != null)
			friendName.text = frnd.name;
		chatView.LoadIMChat(messages);
		InboxManager.instance.MarkMessagesAsRead(frnd.friendID);
	}

	void OnNewNotification(int count, bool anim, List<IMMessage> newMessages)
	{
		if (friend != null && newMessages.Exists(m => m.userID == friend.friendID))
			LoadChat(friend, InboxManager.instance.GetUserMessages(friend.friendID));
	}

	/// <summary>NGUI send button / input submit.</summary>
	void DoSend()
	{
		if (friend == null || friend.isBlocked)
			return;
		string text = userInput.text.Trim().Replace("\n", " ");
		if (string.IsNullOrEmpty(text))
			return;
		if (PlayerConfig.isBanned)
		{
			GuiManager.ShowBanMessage(gameObject, PlayerConfig.message, PlayerConfig.timeLeft, PlayerConfig.banType);
			return;
		}
		InboxManager.instance.SendIMessage(friend.friendID, friend.name, text, string.Empty);
		userInput.text = string.Empty;
		chatView.LoadIMChat(InboxManager.instance.GetUserMessages(friend.friendID));
	}
}
