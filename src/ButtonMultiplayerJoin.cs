/*
 * On click, finds the scene's NetworkLobby and, if there is one, sends it to the "JointHostState"
 * state.
 */
using UnityEngine;

public class ButtonMultiplayerJoin : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick()
	{
		NetworkLobby mystate = GameObject.FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
		if(mystate)
			mystate.NextState("JointHostState");
	}
	
}
