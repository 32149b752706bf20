/*
 * Ends a multiplayer session by moving the scene's NetworkLobby to "EndState", after a user press
 * or a connection failure. When connecting to a server or the master server fails, it also pops
 * the Manager's last command and undoes it. A disconnect the user did not ask for only undoes that
 * command. isPressedByUser tells user-ended sessions apart from dropped ones.
 */
using UnityEngine;

public class ButtonMultiplayerEnd : MonoBehaviour
{
	NetworkLobby	lobby;
	bool isPressedByUser = false;
	// Use this for initialization
	void Start ()
	{
		lobby = (NetworkLobby)FindObjectOfType(typeof(NetworkLobby));
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed && lobby)
		{
		       isPressedByUser = true;
               lobby.NextState("EndState");
	    }
	}
	void OnFailedToConnect(NetworkConnectionError info)
	{
		if(!Manager.Instance.Release)
		Debug.Log("ButtonMultiplayerEnd : OnFailedToConnect ");

		if(lobby)
		{
			lobby.NextState("EndState");
			Manager m = (Manager) FindObjectOfType(typeof(Manager));
			if(m != null)
			{
				Command cmd = m.PopLastCommand();
				cmd.UnDo();
			}
		}
	}
	
	void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		if(!Manager.Instance.Release)
		Debug.Log("ButtonMultiplayerEnd : OnFailedToConnectToMasterServer ");
		if(lobby)
		{
			lobby.NextState("EndState");
			Manager m = (Manager) FindObjectOfType(typeof(Manager));
			if(m != null)
			{
				Command cmd = m.PopLastCommand();
				cmd.UnDo();
			}
		}
	}
	
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
		// The user pressed end before this disconnect, so nothing is undone.
		if(isPressedByUser) return;
		
		if(!Manager.Instance.Release)
		Debug.Log("ButtonMultiplayerEnd : OnDisconnectedFromServer ");
		if(lobby)
		{
			Manager m = (Manager) FindObjectOfType(typeof(Manager));
			if(m != null)
			{
				Command cmd = m.PopLastCommand();
				cmd.UnDo();
			}
		}
	}

	void OnDestroy()
	{
		// Destroying the button in any lobby state other than starting the game or connecting ends
		// the session as if the user had pressed it.
		if( lobby && !isPressedByUser && lobby.state != "DoStartGame" && lobby.state != "DoConnect")
		{
			OnPress(true);
		}

	}
}
