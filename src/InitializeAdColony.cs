/*
 * At Start, it stores itself as Instance and configures AdColony with the ConfigFile app and zone
 * ids. The custom id is the user id with colons replaced by underscores; an empty id only logs an
 * error.
 */
using UnityEngine;

public class InitializeAdColony : MonoBehaviour
{

	public static string AppId { get { return ConfigFile.AdColonyAppId; } }
	public static string ZoneId { get { return ConfigFile.AdColonyZoneId; } } 

	public static InitializeAdColony Instance;

	void Start ()
	{
		Instance = this;
		if (!string.IsNullOrEmpty (AppId) && !string.IsNullOrEmpty (ZoneId)) {
			Debug.Log ("Configuring AdColony with AppId : " + AppId + " and zoneId : " + ZoneId);
			AdColony.SetCustomID (ConfigFile.UserId.Replace (":", "_"));
			AdColony.Configure ("1.0", AppId, new string[] { ZoneId });
		} else {
			Debug.LogError ("Adcolony appid or zone id empty");
		}
	}
}
