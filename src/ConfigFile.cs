using UnityEngine;

/// <summary>
/// Where the game's servers are and who the player is. Every server address is built from the one
/// "ServerUrl" preference, read each time an address is asked for; the account values are kept in
/// PlayerPrefs. Store links and SDK ids are plain values of this build.
/// </summary>
public class ConfigFile
{
	public const string ServerUrlKey = "ServerUrl";

	// --- servers ---

	/// <summary>The "ServerUrl" preference without a trailing slash ("" when not set).</summary>
	private static string ServerUrl
	{
		get
		{
			string url = PlayerPrefs.GetString(ServerUrlKey, string.Empty);
			return url == null ? string.Empty : url.TrimEnd('/');
		}
	}

	/// <summary>Game server; callers append the endpoint, e.g. "profile_info.jsp".</summary>
	public static string SERVER_URL
	{
		get { return ServerUrl + "/"; }
	}

	/// <summary>Config, news, heartbeat and support endpoints.</summary>
	public static string InformationServer
	{
		get { return ServerUrl + "/"; }
	}

	/// <summary>Receipts, tokens, clubs and rewards endpoints.</summary>
	public static string InAppVerificationServer
	{
		get { return ServerUrl + "/"; }
	}

	/// <summary>Reviews and the chat word filter.</summary>
	public static string REVIEW_SERVER_URL
	{
		get { return ServerUrl + "/"; }
	}

	/// <summary>Host (and port) of the review server; callers add "http://" and the path.</summary>
	public static string REVIEW_DOMAIN
	{
		get
		{
			string url = ServerUrl;
			int scheme = url.IndexOf("://");
			return scheme >= 0 ? url.Substring(scheme + 3) : url;
		}
	}

	/// <summary>Splash ad of the start screen (AdInfo reply).</summary>
	public static string Ad_URL
	{
		get { return ServerUrl + "/get_splash_ad.jsp"; }
	}

	/// <summary>Order of the ad networks (string array reply).</summary>
	public static string AD_PRIORITY_URL
	{
		get { return ServerUrl + "/get_ad_priority.jsp"; }
	}

	// --- account ---

	public static string UserId
	{
		get { return PlayerPrefs.GetString("UserId", string.Empty); }
		set { PlayerPrefs.SetString("UserId", value ?? string.Empty); }
	}

	public static string UserToken
	{
		get { return PlayerPrefs.GetString("UserToken", string.Empty); }
		set { PlayerPrefs.SetString("UserToken", value ?? string.Empty); }
	}

	public static string UserName
	{
		get { return PlayerPrefs.GetString("UserName", string.Empty); }
		set { PlayerPrefs.SetString("UserName", value ?? string.Empty); }
	}

	public static string UserEmail
	{
		get { return PlayerPrefs.GetString("UserEmail", string.Empty); }
		set { PlayerPrefs.SetString("UserEmail", value ?? string.Empty); }
	}

	/// <summary>This installation's id, made once and kept in PlayerPrefs.</summary>
	public static string deviceUniqueIdentifier
	{
		get
		{
			string id = PlayerPrefs.GetString("DeviceUniqueIdentifier", string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = System.Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString("DeviceUniqueIdentifier", id);
				PlayerPrefs.Save();
			}
			return id;
		}
	}

	// --- flags set from the server's config ---

	private static bool _underDebugging;
	public static bool underDebugging
	{
		get { return _underDebugging; }
		set { _underDebugging = value; }
	}

	private static bool _IOSUnderReview;
	public static bool IOSUnderReview
	{
		get { return _IOSUnderReview; }
		set { _IOSUnderReview = value; }
	}

	// --- build values ---

	public static string AppName
	{
		get { return "Drift"; }
	}

	/// <summary>Country code of the flag shown when a player's country is unknown.</summary>
	public static string defaultFlag
	{
		get { return "ae"; }
	}

	public static string GooglePlayUrl
	{
		get { return "https://play.google.com/store/apps/details?id=" + GameConfig.bundleIdentifier; }
	}

	public static string FBUrl
	{
		get { return "https://www.facebook.com/"; }
	}

	public static string TwitterUrl
	{
		get { return "https://twitter.com/"; }
	}

	public static string YoutubeUrl
	{
		get { return "https://www.youtube.com/"; }
	}

	public static string VineUrl
	{
		get { return "https://vine.co/"; }
	}

	// --- ad SDK ids (values of this build) ---

	public static string UnityAdsGameId { get { return "unityads-game"; } }
	public static string UnityZoneID { get { return "rewardedVideoZone"; } }
	public static string InMobiAppId { get { return "inmobi-app"; } }
	public static string AdmobUnitId { get { return "admob-interstitial"; } }
	public static string AdmobBannerId { get { return "admob-banner"; } }
	public static string FlurryVideoAdSpace { get { return "VideoAd"; } }
	public static string FlurryFullScreenAdSpace { get { return "FullScreenAd"; } }
	public static string FlurryTopBannerAdSpace { get { return "TopBanner"; } }
	public static string SupersonicAppKey { get { return "supersonic-app"; } }
	public static string VungleAppIdAndroid { get { return "vungle-android"; } }
	public static string VungleAppIdIOS { get { return "vungle-ios"; } }
	public static string TapjoyPlacementName { get { return "video_unit"; } }
	public static string AdColonyAppId { get { return "adcolony-app"; } }
	public static string AdColonyZoneId { get { return "adcolony-zone"; } }
}
