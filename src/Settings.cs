/// <summary>
/// The running game's audio and display settings, read from the preferences by the settings screens
/// (AdjustAudioOnStart, ControlAudioVolume, MobileSettings) and read by whatever plays or shows them.
/// </summary>
public class Settings
{
	// Set once the volumes have been read from the preferences.
	public static bool Initialized = false;

	public static float MusicVolume = 0.5f;
	public static float SFXVolume = 0.5f;
	public static float VoiceVolume = 0.5f;

	public static float DriftSmoke = 0.3333333f;
	public static float CrowdDensity = 0f;

	// Time scale of the photo mode (Director); 1 when it plays normally, 0 when paused.
	public static float DirectorTimeScale = 1f;
}
