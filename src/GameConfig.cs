/*
 * Reads the JSON text asset on first use of any of the three properties and caches the result for
 * the rest of the run; a missing file is logged and gives empty strings and a version code of
 * zero.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// The build's identity (bundle id, version, version code), read once from the settings file
/// Resources/GameConfig shipped with the game.
/// </summary>
public class GameConfig
{
	public const string SettingsFile = "GameConfig";

	private class BuildSettings
	{
		public string bundleIdentifier = string.Empty;
		public string bundleVersion = string.Empty;
		public int androidBundleVersionCode;
	}

	private static BuildSettings settings;

	private static BuildSettings Current
	{
		get
		{
			// The cache is never cleared, so the empty fallback also stays for the whole run.
			if (settings == null)
			{
				TextAsset file = Resources.Load(SettingsFile, typeof(TextAsset)) as TextAsset;
				if (file != null)
				{
					// Only the keys present in the JSON are set; others keep the defaults above.
					settings = JsonMapper.ToObject<BuildSettings>(file.text);
				}
				else
				{
					Debug.LogError("unable to find game settings " + SettingsFile);
					settings = new BuildSettings();
				}
			}
			return settings;
		}
	}

	public static string bundleIdentifier
	{
		get { return Current.bundleIdentifier; }
	}

	public static string bundleVersion
	{
		get { return Current.bundleVersion; }
	}

	public static int androidBundleVersionCode
	{
		get { return Current.androidBundleVersionCode; }
	}
}
