using UnityEngine;

/// <summary>
/// Game mode card in the single-player mode grid, like DifficultyButton: the first click selects
/// it; clicking the selected card keeps its mode (GameManager.gameMode) and opens the track choice.
/// left and right are the neighbours for keyboard moves.
/// </summary>
public class ModeButton : MonoBehaviour
{
	public int index = 0;

	public ModeButton right;

	public ModeButton left;

	private UIGridSelected uiGridSelected;

	void Start()
	{
		ModeData d = ModeListData.GetDataAt(index);
		if (d != null)
		{
			PageInfo p = gameObject.GetComponent<PageInfo>();
			if (p == null)
			{
				p = gameObject.AddComponent<PageInfo>();
			}
			p.Title = d.readableName;
		}
		UIDragCamera dragview = GetComponent<UIDragCamera>();
		if (dragview != null && dragview.draggableCamera != null)
		{
			uiGridSelected = dragview.draggableCamera.GetComponent<UIGridSelected>();
		}
	}

	void OnClick()
	{
		if (uiGridSelected != null && uiGridSelected.Selected != gameObject)
		{
			uiGridSelected.Selected = gameObject;
			return;
		}
		ModeData d = ModeListData.GetDataAt(index);
		if (d == null)
		{
			Debug.LogError("ModeButton wrong mode data");
			return;
		}
		GameManager.gameMode = d.name;
		GuiManager.PushGui("select_track_gui", "single_player_gui");
	}
}
