/// <summary>
/// The player's number plate as chosen in the garage: area (emirate or country), code and number,
/// kept in the profile.
/// </summary>
public static class NumberPlateSetter
{
	public static string player_Area_plate
	{
		get { return PlayerPrefsWrapper.GetString("player_Area_plate", string.Empty); }
	}

	public static string player_code_plate
	{
		get { return PlayerPrefsWrapper.GetString("player_code_plate", string.Empty); }
	}

	public static string player_number_plate
	{
		get { return PlayerPrefsWrapper.GetString("player_number_plate", string.Empty); }
	}
}
