/*
 * Lists friend conversations in a BetterList, rebuilt on enable and whenever the inbox reports
 * friends or new messages. Refresh leaves out requests and blocked friends, puts unread ones
 * first, then sorts by last message time, and sizes the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Inbox tab: the conversations with friends (InboxItem rows), unread ones first, then the newest.
/// </summary>
public class InboxPage : MonoBehaviour
{
	public BetterList list;

	List<IMResponeFriend> shown = new List<IMResponeFriend>();

	void OnEnable()
	{
		InboxManager.OnReceiveIMFriends += OnFriends;
		InboxManager.OnNewNotification += OnNewNotification;
		Refresh();
	}

	void OnDisable()
	{
		InboxManager.OnReceiveIMFriends -= OnFriends;
		InboxManager.OnNewNotification -= OnNewNotification;
	}

	void OnFriends(List<IMResponeFriend> friends)
	{
		Refresh();
	}

	void OnNewNotification(int count, bool anim, List<IMMessage> newMessages)
	{
		if (newMessages.Count > 0)
			Refresh();
	}

	public void Refresh()
	{
		if (InboxManager.instance == null)
			return;
		InboxManager inbox = InboxManager.instance;
		// A friend with no last message sorts with time 0, after every dated conversation in its
		// group.
		shown = inbox.friends.Where(f => !f.isRequest && !f.isBlocked)
			.OrderByDescending(f => f.UnReadMessageCount + f.UnReadWarningCount > 0)
			.ThenByDescending(f => { IMMessage last = inbox.GetUserLastMessage(f.friendID); return last != null ? last.timeInLong : 0L; })
			.ToList();
		list.DoFilling(shown.Count);
	}

	void UpdateItems(int index)
	{
		InboxItem[] rows = list.GetComponentsInChildren<InboxItem>();
		for (int i = 0; i < rows.Length; i++)
		{
			// With index 1, the first row shows shown[0]; rows outside the list get null.
			int row = i + index - 1;
			rows[i].Setup(row >= 0 && row < shown.Count ? shown[row] : null, row);
		}
	}
}
