/// <summary>
/// Football team of a player, kept as an int in the "FootballTeam" player property; None for players
/// not in a team.
/// </summary>
public enum FootballTeam
{
	None,
	Red,
	Blue
}
