/*
 * Holds the name, ready flag, state and master-client status of one Photon player for a
 * player-list entry.
 */
using UnityEngine;

public class PhotonPlayerInformation : MonoBehaviour {
	public string name;
	public PhotonPlayer player;
	public GameObject playerObject;
	public bool readyToStart;
	public bool isServer;
	public string state = "";

	void Start () {
	}

	/// <summary>
	/// readyToStart is set to false in the player's local property table when missing, so the cast
	/// cannot fail; state is read unchecked. The entry then passes itself to its PhotonCickPlayer.
	/// </summary>
	public void Set(PhotonPlayer info)
	{
		name = info.name; 
		player = info;

		if (!info.customProperties.ContainsKey ("readyToStart"))
			info.customProperties ["readyToStart"] = false;

		readyToStart = (bool)info.customProperties["readyToStart"];
		state = (string)info.customProperties["state"];
		isServer = info.isMasterClient;
		PhotonCickPlayer photonCickPlayer = utiles.GetComponentBy<PhotonCickPlayer>(transform);
		photonCickPlayer.Set (this);
	}

	void OnSelectItem()
	{
	}
	
	void OnUnSelectItem()
	{
	}

	void OnPress(bool pressed)
	{
		if (pressed) {
		}
	}
}
