/*
 * Start or Ready button inside a Photon room. It stays hidden until the room is joined, then shows
 * Start to the master client and Ready to the others. If the game has already started, it loads
 * the level at once instead.
 */
using UnityEngine;

public class PhotonStart : MonoBehaviour {

	Manager m;

	void Start () {
		collider.enabled = false;
		GetComponentInChildren<UITextureDynamic>().enabled = false;
		GetComponentInChildren<UILabel>().enabled = false;

		// Level prefix 0 is set both globally and on the lobby's photonView.
		PhotonNetwork.SetLevelPrefix(0);
		NetworkLobby.Instance.photonView.prefix = 0;
	}
	
	void Update () {
	}

	void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			if(ProModeButton.instance != null)
				ProModeButton.instance.gameObject.SetActive(false);
			// Uses the saved track, or the first entry of the track list when none is saved.
			string track = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
			if (string.IsNullOrEmpty(track)) {
				var tlist = TrackListData.Instance;
				if (tlist) {
					track = tlist.tracks [0].name;
				}
			}
			LoadPhotonLevelCommand.Load(track);
			GameObject garageButton = GameObject.Find ("garageButton");
			if (garageButton)
				garageButton.SetActiveRecursively (false);

			collider.enabled = false;
			GetComponentInChildren<UITextureDynamic>().enabled = false;
			GetComponentInChildren<UILabel>().enabled = false;
		}
	}

	/// <summary>
	/// A missing gameStarted on the master is set to false locally, so the cast below cannot fail.
	/// </summary>
	public void OnJoinedRoom() {
		if (!PhotonNetwork.masterClient.customProperties.ContainsKey ("gameStarted"))
			PhotonNetwork.masterClient.customProperties ["gameStarted"] = false;

		if ((bool)(PhotonNetwork.masterClient.customProperties ["gameStarted"]))
		{
			PhotonNetwork.SetLevelPrefix (0);
			PhotonNetwork.player.customProperties ["gameStarted"] = true;
			var trackName = (string)PhotonNetwork.room.customProperties ["gameTrack"];
			// A player joining after the start loads the room's gameTrack with the current network
			// time.
			NetworkLobby.Instance.StartCoroutine (NetworkLobby.Instance.LoadLevel (trackName, 1, (float)PhotonNetwork.time));
		}
		else
		{
			collider.enabled = true;
			GetComponentInChildren<UITextureDynamic>().enabled = true;
			GetComponentInChildren<UILabel>().enabled = true;

			if (PhotonNetwork.isMasterClient) {
				utiles.enableChildrenByName (transform, false, "Ready");
				utiles.enableChildrenByName (transform, true, "Start");
			} else {
				utiles.enableChildrenByName (transform, false, "Start");
				utiles.enableChildrenByName (transform, true, "Ready");
			}
		}
	}

	public void OnMasterClientSwitched(PhotonPlayer player)
	{
		ServerCountStart scs = FindObjectOfType(typeof(ServerCountStart)) as ServerCountStart;
		if (scs != null) {
			scs.Hide ();
		}
		GuiManager gmg = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		// If this client became master while already ready, the lobby moves to DoStartGame; any
		// countdown is hidden first in every case.
		if (player == PhotonNetwork.player) {
			if (!player.customProperties.ContainsKey ("readyToStart"))
				player.customProperties ["readyToStart"] = false;
			bool _ready = (bool)player.customProperties ["readyToStart"];
			if (_ready) {
				NetworkLobby.Instance.NextState ("DoStartGame");
			}
		}

		if (PhotonNetwork.isMasterClient) {
			utiles.enableChildrenByName (transform, false, "Ready");
			utiles.enableChildrenByName (transform, true, "Start");
		} else {
			utiles.enableChildrenByName (transform, false, "Start");
			utiles.enableChildrenByName (transform, true, "Ready");
		}
	}
}
