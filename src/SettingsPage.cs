using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Inbox settings: the blocked players (BlockInboxItem rows, deleting one unblocks it), by name.
/// </summary>
public class SettingsPage : MonoBehaviour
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
		InboxManager.OnReceiveIMFriends -= OnFriends;
	}

	void OnFriends(List<IMResponeFriend> friends)
	{
		Refresh();
	}

	public void Refresh()
	{
		if (InboxManager.instance == null)
			return;
		InboxManager inbox = InboxManager.instance;
		shown = inbox.friends.Where(f => f.isBlocked).OrderBy(f => f.name).ToList();
		list.DoFilling(shown.Count);
	}

	void UpdateItems(int index)
	{
		InboxItem[] rows = list.GetComponentsInChildren<InboxItem>();
		for (int i = 0; i < rows.Length; i++)
		{
			int row = i + index - 1;
			rows[i].Setup(row >= 0 && row < shown.Count ? shown[row] : null, row);
		}
	}
}
