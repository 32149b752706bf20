/*
 * Clicking switches the menu to multiplayer: it turns off the camera GUI, clears the GUI and opens
 * multiplayer_menu, holds camera rotation off, then presses and activates the join button.
 */
using UnityEngine;
using P31RestKit.Service;
using P31RestKit.Framework;
using P31RestKit;


public class MultiplayerGameButton : MonoBehaviour
{
	string game_menu = "multiplayer_physicalServers";

	// Use this for initialization
	void Start ()
	{

	}

	void OnClick()
	{
		CameraRotate cr = FindObjectOfType ( typeof(CameraRotate) ) as CameraRotate;
		
		if ( cr != null )
		{
			cr.DisableGUI ();
		}

		GuiManager.ClearGui ();

		GameManager.gameType = "multiplayer";
		GuiManager.SetGui( "multiplayer_menu", string.Empty );

		CameraRotate.instance.DisableRotating = 1000f;

		MultiplayerJoinButton mjb = FindObjectOfType ( typeof(MultiplayerJoinButton) ) as MultiplayerJoinButton;
		// Passing true makes the join button start its master-server ping coroutine.
		mjb.OnPress ( true );

		mjb.SendMessage("Activate");

	}


	private void OnLogInSucceed( string name )
	{
		
	}
}
