/*
 * On start, logs an error and then moves any NetworkLobby in the scene to its InitState.
 */
using UnityEngine;

public class MultiplayerInit : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Debug.LogError("Is this used?!!");
		NetworkLobby nl = FindObjectOfType ( typeof(NetworkLobby) ) as NetworkLobby;

        if ( nl )
        {
            nl.NextState("InitState");
        }
	}

}
