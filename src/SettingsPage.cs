/// <summary>
/// Inbox settings: the blocked players (BlockInboxItem rows, deleting one unblocks it), by name.
/// </summary>
public class SettingsPage : FriendsPage
{
	protected override bool Shows(IMResponeFriend friend)
	{
		return friend.isBlocked;
	}
}
