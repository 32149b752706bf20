/*
 * A multiplayer connect button that logs an error and disables itself in Start; its press handler
 * does nothing.
 */
using UnityEngine;

public class ButtonMultiplayerDoConnect : MonoBehaviour
{
	NetworkLobby	lobby;
	public string players_scene = "multiplayer_players";
	
	UITexture texture;
	// Use this for initialization
	void Start ()
	{
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}
	void FixedUpdate()
	{
	}
	
	void OnPress(bool isPressed)
	{
	}
}
