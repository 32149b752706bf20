/*
 * Entry button for online play. It disconnects on start; on click it checks version, internet and
 * sign-in, sets the Photon player name and version, and opens the multiplayer menu with the room
 * list.
 */
using UnityEngine;

public class PhotonStartMultiPlayer : MonoBehaviour {

	string game_menu = "multiplayer_physicalServers";

	void Start () {
		PhotonNetwork.Disconnect();
	}

	public void OnClick()
	{
		// A version of -1 is handled the same way as having no connection.
		if (NetworkLobby.version == -1) {
			GuiManager.ShowFriendsAreNotAvailableInOffline();
			return;
		}

		if (!NetworkChecker.CheckInternetConnection ()) {
			GuiManager.ShowFriendsAreNotAvailableInOffline ();
			return;
		}

		// Sign-in is not required while ConfigFile.IOSUnderReview is set.
		if (!Social.localUser.authenticated && !ConfigFile.IOSUnderReview)
		{
			NetworkChecker.Instance.AskSignIn ();
			return;
		}

		CameraRotate cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		if(cameraRotate != null)
			cameraRotate.DisableGUI();

		// Random.Range on ints excludes the upper bound, so a new guest gets a name from guest0 to
		// guest998.
		string playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + Random.Range(0, 999));

		PhotonNetwork.playerName = playerName;
		PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;

		GuiManager.ClearGui();
		AdManager.ShowPlayGameAd();

		GameManager.gameType = "multiplayer";
		GameManager.IsFullReplay = false;
		GuiManager.SetGui("photon_multiplayer_menu", string.Empty);

		CameraRotate.instance.DisableRotating = 1000f;

		PhotonShowAllRoomsButton showAllRooms = FindObjectOfType(typeof(PhotonShowAllRoomsButton)) as PhotonShowAllRoomsButton;

		// Pressing the show-all-rooms button starts its connect coroutine.
		showAllRooms.OnPress(true);
		showAllRooms.SendMessage("Activate");
		NetworkLobby.guiState = "PhotonStartMultiPlayer";
	}

	void OnLogInSucceed(string name)
	{
	}
}
