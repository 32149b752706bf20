using UnityEngine;

/// <summary>
/// Keyboard navigation for track buttons in a grid: A or Left and D or Right select the current
/// button's left or right neighbour, and Return clears the UI camera's selection and sends OnClick
/// to the selected button.
/// </summary>
public class select_track_gui : MonoBehaviour {

	public UIGridSelected grid;
	/// <summary>
	/// Returns null when the grid has no selection or it lacks T.
	/// </summary>
	T getSelected<T> () where T: Component{
		GameObject go = grid.Selected;
		if(go!=null){
			return go.GetComponent<T>();
		}
		return null;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)){
			TrackButton btn = getSelected<TrackButton>();
			if(btn!=null && btn.left!=null){
				grid.Selected = btn.left.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
			TrackButton btn = getSelected<TrackButton>();
			if(btn!=null && btn.right!=null){
				grid.Selected = btn.right.gameObject;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Return)){
			// The click goes through SendMessage, so the selected object needs an OnClick method.
			UICamera.selectedObject = null;	
			if(grid.Selected!=null){
				grid.Selected.SendMessage("OnClick");
			}
		}
	}
}
