/*
 * Fills a label once at start with the player's id and name (only when the social local user is
 * signed in), followed by the app and multiplayer versions and device details.
 */
using UnityEngine;
using ZenbelixCore;

public class ShowPlayerID : MonoBehaviour {
	public UILabel PlayerID;
	
	void Start () {
		PlayerID.text = string.Empty;

		string version = string.Empty;
		if (Social.localUser.authenticated) {
			version = version + "Id : " + ConfigFile.UserId + "\n";
			version = version + "Name : " + ConfigFile.UserName + "\n";
		}
		
		PlayerID.text = version + 
						"Version : " + GameConfig.bundleVersion + 
						"\nMultiplayer Version : " + NetworkLobby.version +
						"\nDevice Model : " + SystemInfo.deviceModel +
						"\nDevice OS : " + SystemInfo.operatingSystem;

	}
}
