/// <summary>
/// Start/Ready of the older lobby screen; the game runs on Photon, so it starts the same way.
/// </summary>
public class LoadMultiplayerLevelCommand
{
	public static void Load(string level)
	{
		LoadPhotonLevelCommand.Load(level);
	}
}
