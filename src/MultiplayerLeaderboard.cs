/*
 * On press, creates the leaderboard_Label prefab under MainMenuView with ReplaceLast, passing
 * photon_multiplayer_menu. The private pressed flag and GuiManager field are only written here.
 */
using UnityEngine;
using P31RestKit.Service;
using P31RestKit.Framework;

public class MultiplayerLeaderboard : MonoBehaviour
{
	private Manager m = null;

	private GuiManager gui = null;

	private bool pressed = false;

	// Use this for initialization
	void Start ()
	{
	}

	public void OnPress ( bool isPressed )
	{
		if ( isPressed )
		{
			pressed = true;

			gui = FindObjectOfType ( typeof(GuiManager) ) as GuiManager;

			CreatePrefabCommand.Do(new string[] { "leaderboard_Label" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", "photon_multiplayer_menu");

		}

	}

}
