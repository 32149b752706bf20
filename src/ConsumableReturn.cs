/// <summary>
/// Reply of get_consumable.jsp: the player's NOS, smoke and effect counts, whether ads are shown,
/// and the bought club and club-event tiers (1 = bought), or an Error.
/// </summary>
public class ConsumableReturn
{
	public string Error;
	public int Nos;
	public int Smoke;
	public int Effect;
	public bool EnableAds = true;
	public int DriftClub;
	public int EventPremium;
	public int EventGold;
	public int EventPlatium;
}
