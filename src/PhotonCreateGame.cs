/*
 * Runs the create-game menu for online matches. OnApply checks the private-room password and reads
 * the chosen arena and mode through their IndexValue indices. It then saves the track, time,
 * password and map-cycling choices through PlayerPrefsWrapper and asks PhotonCreateRoomButton to
 * create the room, passing createMultiplayerSucceed and createMultiplayerFailed by name as
 * callbacks. If the soccer arena is picked but locked, it subscribes OnBuyArena and prompts a
 * purchase. A successful purchase unsubscribes and runs OnApply again.
 */
using UnityEngine;

public class PhotonCreateGame : MonoBehaviour 
{
	public UICheckboxDynamic privateGame;
	public UICheckboxDynamic cycleMaps;
	public UICheckboxDynamic proMode;
	public UIGridSelected arena;
	public UIGridSelected mode;
	public UIInput password;

	// Use this for initialization
	void Start () 
	{
	}

	/// <summary>
	/// Shows or hides the password field's parent object to match the private-game checkbox.
	/// </summary>
	void OnPrivateGame( bool val )
	{
		password.transform.parent.gameObject.SetActive( val );
	}

	void OnCycleMaps( bool val )
	{
	}

	void OnApply()
	{
		// The trimmed password must have at least 3 characters, so "ab " trims to 2 and stops
		// here. Public games skip this check.
		if( privateGame.isChecked && password.label.text.Trim().Length < 3 )
		{
			GuiManager.ShowWrongPasswordLength();
			return;
		}

		int iArena = arena.Selected.GetComponent<IndexValue>().index;
		int iMode = mode.Selected.GetComponent<IndexValue>().index;

		string type = GameManager.gameType;

		// Only the "multiplayer" game type does anything; any other type returns without saving or
		// creating a room.
		if( type == "multiplayer" )
		{
			TrackData track = TrackListData.GetDataAt( iArena );
			if( track != null )
			{
				if (track.name.Equals("SoccerDrift") && ! ToggleUnlockButton.SoccerArena)
				{
					Debug.Log("........BUY SOCCER ARENA FIRST.......");
					// Removing the handler before adding it keeps a single subscription even if
					// Apply is pressed several times.
					BuyArena.OnBuyArenaCallback -= new BuyArena._OnBuyArenaCallback(OnBuyArena);
					BuyArena.OnBuyArenaCallback += new BuyArena._OnBuyArenaCallback(OnBuyArena);
					GuiManager.ShowYouDontHaveSoccerArena();
					return;
				}
				PlayerPrefsWrapper.SetString("gameTrack", track.name);
				string difficulty = GameManager.gameDifficulty;
				//Time set to 7 minutes
				PlayerPrefsWrapper.SetInt( "gameTime", 7 * 60 );
			}

			ModeData mode = ModeListData.GetDataAt( iMode );

			if( mode != null )
			{
				GameManager.gameMode = mode.name;
				if(mode.name == "Free Mode")
				{
					GameManager.roomType = "Free";
				}
				else
				{
					GameManager.roomType = string.Empty;
				}
			}
				
			PlayerPrefsWrapper.SetString( "room_password", password.label.text) ;
			// Map cycling and pro mode only count while the cycle-maps checkbox object is active.
			PlayerPrefsWrapper.SetString( "room_cycle_maps", (cycleMaps.isChecked && cycleMaps.gameObject.activeSelf)?"true":"false");
			NetworkLobby.isPro = proMode.isChecked && cycleMaps.gameObject.activeSelf; 

			PlayerPrefsWrapper.Save();
			CarVisuals.tyreBurstable = false;
			PhotonCreateRoomButton.Create(gameObject, "createMultiplayerSucceed", "createMultiplayerFailed");

		}
	}

	void createMultiplayerSucceed()
	{
		GuiManager.PushGui( "photon_multiplayer_players", "photon_multiplayer_menu");
	}

	void createMultiplayerFailed()
	{
		Debug.LogError("createMultiplayerFailed");
	}

	void OnBuyArena()
	{
		if (!ToggleUnlockButton.SoccerArena)
		{
			Debug.LogError("OnBuy Arena Callback but soccer is not bought, purchase failed");
			return;
		}
		BuyArena.OnBuyArenaCallback -= new BuyArena._OnBuyArenaCallback(OnBuyArena);
		Debug.Log("OnBuyArena Soccer Callback");
		OnApply();
	}

	void OnSelectItem(GameObject obj )
	{
		IndexValue index = obj.GetComponent<IndexValue>();
		if(index)
		{
			foreach( GameObject go in index.enableObjects )
				go.SetActive( true );

			foreach( GameObject go in index.disableObjects )
				go.SetActive( false );
		}
	}
}
