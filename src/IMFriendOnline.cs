/// <summary>
/// Socket notice that a friend came online or went offline.
/// </summary>
public class IMFriendOnline
{
	public string friendID;
	public bool isOnline;
}
