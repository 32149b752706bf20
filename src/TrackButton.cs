/*
 * One entry in a track selection grid, tied to TrackListData by index. Start titles its PageInfo
 * with the track's readable name, or hides the button when no track exists at that index. Start
 * also finds the grid selector through the drag camera. A first click selects the button in the
 * grid. A second click on the already selected button saves the track and moves to the difficulty
 * screen for the current game type.
 */
using UnityEngine; 

public class TrackButton : MonoBehaviour
{
	public int index;
	public TrackButton right;
	public TrackButton left;
	public int guiIndex;

	UIGridSelected uiGridSelected;
	void Start()
	{
		TrackData d = TrackListData.GetDataAt(index);
		
		 
		if(index == 0)
		{
			string name = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
			
			if(name == string.Empty)
			{
				name = d.name;
			}
		}
		
		PageInfo p = gameObject.GetComponent<PageInfo>();
		
		if(!p)
		{
			p = gameObject.AddComponent<PageInfo>();
		}
		
		// Buttons past the end of the track list hide themselves. PageInfo is still added before
		// this check.
		if(d == null)
		{
			gameObject.SetActive(false);
			return;
		}
		p.Title = d.readableName;
		
		UIDragCamera draggableCamera = GetComponent<UIDragCamera>();
		// The selection state lives on the UIGridSelected of this button's drag camera, and it is
		// shared by every button in that grid.
		uiGridSelected = draggableCamera.draggableCamera.GetComponent<UIGridSelected>();
	}
	
	void OnClick()
	{
        // Clicking an unselected button only selects it, so opening a track takes two clicks.
        if (uiGridSelected.Selected != gameObject)
        {
            uiGridSelected.Selected = gameObject;
            return;
        }
        TrackData d = TrackListData.GetDataAt(index);
		if(d != null)
		{
			string type;
			// Multiplayer also saves the track's max players and opens the multiplayer difficulty
			// prefab. Single player pushes select_difficulty_gui. Any other game type does
			// nothing.
			switch( type = GameManager.gameType )
			{
			case "multiplayer":
 				PlayerPrefsWrapper.SetString("gameTrack", d.name);
				PlayerPrefsWrapper.SetInt("multiplayerMaxPlayers", d.maxPlayers);
				//Save PlayerPrefs
				PlayerPrefsWrapper.Save();

                CreatePrefabCommand.Do(
                new string[] { "select_difficulty_multiplayer_gui" },
                AddToPoolProperty.AddType.ReplaceLast,
                "MainMenuView",
                "multiplayer_menu");
				
                break;
			case "single player": 
				PlayerPrefsWrapper.SetString("gameTrack", d.name);
				PlayerPrefsWrapper.Save();
				GuiManager.PushGui("select_difficulty_gui", "single_player_gui");
				break;
			}
		}
		else
		{
			Debug.LogError("ModeButton wrong mode data");
		}
			
	}
	
	void OnSelectItem()
	{
	}
	void OnUnSelectItem()
	{
	}
}
