/// <summary>
/// Club event tiers, in upgrade order. Free is the None tier under the name the event page uses.
/// </summary>
public enum DriftClubEventType
{
	None = 0,
	Free = 0,
	Premium = 1,
	Gold = 2,
	Platinum = 3
}
