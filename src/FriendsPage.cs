/*
 * Lists the inbox friends that Shows accepts (requests here), sorted by name, and refills whenever
 * the inbox reports friends while the page is enabled; UpdateItems maps the list's rows onto that
 * sorted list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Friend requests tab: the players asking to be friends (FriendRequestInboxItem rows), by name.
/// </summary>
public class FriendsPage : MonoBehaviour
{
	public BetterList list;

	List<IMResponeFriend> shown = new List<IMResponeFriend>();

	void OnEnable()
	{
		InboxManager.OnReceiveIMFriends += OnFriends;
		Refresh();
	}

	void OnDisable()
	{
		// The event is static, so leaving it subscribed would let a disabled page keep refreshing.
		InboxManager.OnReceiveIMFriends -= OnFriends;
	}

	void OnFriends(List<IMResponeFriend> friends)
	{
		Refresh();
	}

	/// <summary>Which friends this tab lists.</summary>
	protected virtual bool Shows(IMResponeFriend friend)
	{
		return friend.isRequest;
	}

	public void Refresh()
	{
		if (InboxManager.instance == null)
			return;
		InboxManager inbox = InboxManager.instance;
		shown = inbox.friends.Where(Shows).OrderBy(f => f.name).ToList();
		list.DoFilling(shown.Count);
	}

	void UpdateItems(int index)
	{
		InboxItem[] rows = list.GetComponentsInChildren<InboxItem>();
		for (int i = 0; i < rows.Length; i++)
		{
			// With index 1 the first row shows entry 0, and rows past the end of shown get null.
			int row = i + index - 1;
			rows[i].Setup(row >= 0 && row < shown.Count ? shown[row] : null, row);
		}
	}
}
