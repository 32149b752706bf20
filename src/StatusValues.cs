/// <summary>
/// Online status values players publish through Photon Chat (MemberStatus.status).
/// </summary>
public static class StatusValues
{
	public const int Offline = 0;
	public const int Online = 2;
	/// <summary>In a game room; the status message is the room's name.</summary>
	public const int Playing = 6;
}
