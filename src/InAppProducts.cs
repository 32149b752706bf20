/// <summary>
/// Store product ids of the things sold besides cars (cars and bundles are sold under their own ids).
/// NOS, smoke and effect are consumables; the rest are bought once.
/// </summary>
public class InAppProducts
{
	public const string NosInApp = "nos";
	public const string SmokeInApp = "smoke";
	public const string EffectInApp = "effect";

	public const string SoccerArenaInApp = "soccer_arena";

	public const string DriftClubInApp = "drift_club";
	public const string premiumEventInApp = "club_event_premium";
	public const string goldEventInApp = "club_event_gold";
	public const string platinumEventInApp = "club_event_platinum";

	public static readonly string[] _nonConsumablesHelmetsIdentifiers = new string[]
	{
		"helmet_gold",
		"helmet_carbon",
		"helmet_ghutra"
	};

	public static bool IsConsumable(string productId)
	{
		return productId == NosInApp || productId == SmokeInApp || productId == EffectInApp;
	}
}
