using UnityEngine;

/// <summary>
/// Player preferences split into profiles. A profile keeps its keys as "profile_key" in PlayerPrefs;
/// the empty profile is PlayerPrefs itself and "Common" is shared by every profile. Reads look in the
/// current profile, then in "Common", then in the empty profile; writes go to the current profile.
/// </summary>
public class PlayerPrefsWrapper
{
	public const string CommonProfile = "Common";
	private const string CurrentProfileKey = "PlayerPrefsWrapper_CurrentProfile";

	private static string KeyIn(string profile, string key)
	{
		return string.IsNullOrEmpty(profile) ? key : profile + "_" + key;
	}

	// The key as stored for reading: the first of current profile, Common, empty profile that has it.
	private static string FindKey(string key)
	{
		string k = KeyIn(GetCurrentProfile(), key);
		if (PlayerPrefs.HasKey(k))
			return k;
		k = KeyIn(CommonProfile, key);
		if (PlayerPrefs.HasKey(k))
			return k;
		return key;
	}

	public static string GetCurrentProfile()
	{
		return PlayerPrefs.GetString(CurrentProfileKey, string.Empty);
	}

	public static void SelectProfile(string profile)
	{
		PlayerPrefs.SetString(CurrentProfileKey, profile ?? string.Empty);
		PlayerPrefs.Save();
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(FindKey(key));
	}

	public static bool HasKeyInProfile(string profile, string key)
	{
		return PlayerPrefs.HasKey(KeyIn(profile, key));
	}

	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public static string GetString(string key, string defaultValue)
	{
		string k = FindKey(key);
		return PlayerPrefs.HasKey(k) ? PlayerPrefs.GetString(k, defaultValue) : defaultValue;
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		string k = FindKey(key);
		return PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k, defaultValue) : defaultValue;
	}

	public static float GetFloat(string key)
	{
		return GetFloat(key, 0f);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		string k = FindKey(key);
		return PlayerPrefs.HasKey(k) ? PlayerPrefs.GetFloat(k, defaultValue) : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(KeyIn(GetCurrentProfile(), key), value);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(KeyIn(GetCurrentProfile(), key), value);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(KeyIn(GetCurrentProfile(), key), value);
	}

	public static void SetStringToProfile(string profile, string key, string value)
	{
		PlayerPrefs.SetString(KeyIn(profile, key), value);
	}

	public static void SetIntToProfile(string profile, string key, int value)
	{
		PlayerPrefs.SetInt(KeyIn(profile, key), value);
	}

	public static void SetFloatToProfile(string profile, string key, float value)
	{
		PlayerPrefs.SetFloat(KeyIn(profile, key), value);
	}

	/// <summary>
	/// Icons are kept as the texture's PNG data in Base64, as DataChunk keeps them.
	/// </summary>
	public static void SetIconToProfile(string profile, string key, Texture2D icon)
	{
		PlayerPrefs.SetString(KeyIn(profile, key), utiles.getStringData(icon));
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
