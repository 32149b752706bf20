/*
 * Connects to Photon and opens the room list when pressed, leaving any current room first.
 */
using UnityEngine;
using System.Collections;

public class PhotonShowAllRoomsButton : MonoBehaviour {	
	public UILabel regionPingLabel;
	Manager m;
	GuiManager gui;
	bool pressed = false;
	PhotonPingManager pingManager;

	public static PhotonShowAllRoomsButton Instance;

	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
	}
	
	void OnDestroy()
	{
	}

	public void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			StartCoroutine("connect");
		}
	}

	public void ForcePress()
	{
		StartCoroutine("connect");
	}

	IEnumerator connect()
	{
		// Leaving a room also destroys the players screen before the lobby is reached again.
		if (PhotonNetwork.inRoom) {
			GameObject playersGo = GameObject.Find("photon_multiplayer_players");
			Object.DestroyImmediate(playersGo,true);
			PhotonNetwork.LeaveRoom();
		}

		pressed = true;

		// Waits for the region search, then polls once per second until connected and then until
		// the lobby is joined. Whenever NetworkLobby.RequireConnection reports true, the progress
		// UI is removed and the coroutine starts over.
		while (NetworkLobby.FindingBestRegion)
			yield return null;

		NetworkLobby.Connect();

		while(!PhotonNetwork.connected)
		{
			yield return new WaitForSeconds(1);
			Debug.Log("wait connection PhotonNetwork.connectionStateDetailed  is "+ PhotonNetwork.connectionStateDetailed.ToString());
			if(NetworkLobby.RequireConnection())
			{
				GuiManager.DestroyLastProgress();
				StartCoroutine("connect");
				yield break;
			}
		}

		while(PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			yield return new WaitForSeconds(1);
			Debug.Log("wait JoinedLobby PhotonNetwork.connectionStateDetailed  is "+ PhotonNetwork.connectionStateDetailed.ToString());
			if(NetworkLobby.RequireConnection())
			{
				GuiManager.DestroyLastProgress();
				StartCoroutine("connect");
				yield break;
			}
		}

		GuiManager.DestroyLastProgress();

		// The game type is set and the hosts list pushed over the multiplayer menu only after the
		// lobby is joined.
		GameManager.gameType = "multiplayer";

		GuiManager.PushGui("photon_multiplayer_hosts", "photon_multiplayer_menu");
	}

	void OnJoinedRoom()
	{
		UIClickParentLocker.clearClick(this);
	}

}
