/*
 * Logs an error and disables itself in Start. Activate and DeActivate have empty bodies, and both
 * GameObject fields are private.
 */
using UnityEngine;

public class Telvabex_singlePlayerButton : MonoBehaviour {
	private GameObject singlePlayerArena;
	private GameObject singlePlayer_buttons;

	// Use this for initialization
	void Start () {
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}
	void Activate(){
	}
	void DeActivate(){
	}
}
