/*
 * One tile in a track grid. The first click selects it, and a second click on the selected tile
 * saves the track and then either creates a multiplayer room or opens difficulty selection.
 */
using UnityEngine;

public class PhotonTrackButton : MonoBehaviour {	
	public PhotonTrackButton Left, Right;
	public int index;
	UIGridSelected uiGridSelected;
	
	void Start()
	{
		TrackData track = TrackListData.GetDataAt(index);

		if(index==0)
		{
			string currentTrackName = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
			if(currentTrackName == string.Empty)
				currentTrackName = track.name;
		}

		PageInfo pi = gameObject.GetComponent<PageInfo>();
		if(pi == null)
			pi = gameObject.AddComponent<PageInfo>();
		
		// A null track for this index deactivates the tile; otherwise the tile's title comes from
		// the track.
		if(track == null)
		{
			gameObject.SetActive(false);
			return;
		}

		pi.Title = track.readableName;
		
		UIDragCamera x = GetComponent<UIDragCamera>();
		// The grid's selection is kept on the camera that this tile's UIDragCamera drags.
		uiGridSelected = x.draggableCamera.GetComponent<UIGridSelected>();
	}
	
	void OnClick()
	{
		if (uiGridSelected.Selected != gameObject)
		{
			uiGridSelected.Selected = gameObject;
			return;
		}
		TrackData track = TrackListData.GetDataAt(index);
		if(track!=null)
		{
			string gType = GameManager.gameType;
			
			// For multiplayer, the track name, the track's maximum players and a gameTime of 420
			// are saved, and room creation reports back through the two method names given.
			if(gType == "multiplayer")
			{
				CarVisuals.tyreBurstable = false;
				PlayerPrefsWrapper.SetString("gameTrack", track.name);
				PlayerPrefsWrapper.SetInt("multiplayerMaxPlayers", track.maxPlayers);
				PlayerPrefsWrapper.Save();
				
				string gDif =GameManager.gameDifficulty;
				
				PlayerPrefsWrapper.SetInt("gameTime", 420);

				PhotonCreateRoomButton.Create(this.gameObject, "createMultiplayerSucceed","createMultiplayerFailed");
			}
			else if(gType == "single player")
			{
				PlayerPrefsWrapper.SetString("gameTrack", track.name);
				PlayerPrefsWrapper.Save();
				// Single player replaces the last pooled view with the difficulty screen.
				CreatePrefabCommand.Do(new string[]{"select_difficulty_gui"}, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView","single_player_gui");
			}
		}
		else
		{
			Debug.LogError("ModeButton wrong mode data");
		}
	}
	
	void createMultiplayerSucceed()
	{
		// After a room is created, the players screen is pushed over the multiplayer menu.
		GuiManager.PushGui("photon_multiplayer_players", "photon_multiplayer_menu");
	}
	
	void createMultiplayerFailed()
	{
		
	}
	
	void OnSelectItem()
	{
	}
	
	void OnUnSelectItem()
	{
	}
}
