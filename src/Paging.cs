/*
 * Highlights one button of a paging row when a menu item is selected. OnSelectItem reads an index
 * from the item's button component, which component depending on type. Select then deselects every
 * button through SendMessage before selecting the chosen one.
 */
using UnityEngine;

public class Paging : MonoBehaviour {

	public enum ModeType { Mode, Track, Difficulty, Language}

	public ModeType type;

	public PaggingButtonClick[] buttons;

	void Start () {
	}

	void OnSelectItem(GameObject obj)
	{
		// Stays 0 when the component is missing or its index is not below buttons.Length.
		int idx = 0;
		if(type == ModeType.Mode)
		{
			ModeButton btn = obj.GetComponent<ModeButton>();
			if( btn != null && btn.index < buttons.Length )
			{
				idx =btn.index;
			}
		}
		else if( type == ModeType.Difficulty )
		{
			DifficultyButton btn = obj.GetComponent<DifficultyButton>();
			if( btn != null && btn.index < buttons.Length )
			{
				idx =btn.index;
			}
		}
		else if (type == ModeType.Track) {
			TrackButton btn = obj.GetComponent<TrackButton> ();
			// Track buttons supply guiIndex rather than index.
			if (btn != null && btn.guiIndex < buttons.Length) {
				idx = btn.guiIndex;
			}
		}
		else if( type == ModeType.Language )
		{
			LanguageButton btn = obj.GetComponent<LanguageButton>();
			if( btn != null )
			{
				idx =btn.index;
			}
		}
			
		Select(buttons [idx]);
	}

	void Select(PaggingButtonClick btn)
	{
		// The target is also deselected here, then reselected below.
		foreach(PaggingButtonClick button in buttons)
		{
			button.SendMessage("DeSelect");
		}
		btn.SendMessage("Select");
	}
}
