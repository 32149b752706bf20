/*
 * Colors one texture of a set to mark the selected menu item. OnSelectItem maps the item's button
 * component, chosen by type, to an index. Select resets every texture to defaultColor and then
 * gives that one selectedColor, so exactly one stays highlighted.
 */
using UnityEngine;

public class PagingTexture : MonoBehaviour {

	public enum ModeType { Mode, Track, Difficulty, Language}

	public ModeType type;
	public UITexture[] Modes;

	public Color defaultColor;
	public Color selectedColor;

	void Start () {
	}

	void OnSelectItem(GameObject obj)
	{
		// Index 0 is used when the component is absent or its index reaches Modes.Length.
		int idx = 0;
		if(type == ModeType.Mode)
		{
			ModeButton btn = obj.GetComponent<ModeButton>();
			if( btn != null && btn.index < Modes.Length )
			{
				idx =btn.index;
			}
		}
		else if( type == ModeType.Difficulty )
		{
			DifficultyButton btn = obj.GetComponent<DifficultyButton>();
			if( btn != null && btn.index < Modes.Length )
			{
				idx =btn.index;
			}
		}
		else if (type == ModeType.Track) {
			TrackButton btn = obj.GetComponent<TrackButton> ();
			// Reads the button's index field, not guiIndex.
			if (btn != null && btn.index < Modes.Length) {
				idx = btn.index;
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

		Select(Modes [idx]);
	}

	void Select(UITexture label)
	{
		foreach(UITexture lab in Modes)
		{
			lab.color = defaultColor;
		}
		label.color = selectedColor;
	}
}
