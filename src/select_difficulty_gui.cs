using UnityEngine;

/// <summary>
/// Lets the keyboard move the selection across difficulty buttons in a grid: A or Left and D or
/// Right follow the selected button's left and right neighbours, and Return clears the UI camera's
/// selection before sending OnClick to the selected button.
/// </summary>
public class select_difficulty_gui : MonoBehaviour {

	public UIGridSelected grid;

	/// <summary>
	/// Null when nothing is selected or the selected object has no T.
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
			DifficultyButton btn = getSelected<DifficultyButton>();
			// Selection moves only when a neighbour is set, so at either end of the row it stays
			// put.
			if(btn!=null && btn.left!=null){
				grid.Selected = btn.left.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
			DifficultyButton btn = getSelected<DifficultyButton>();
			if(btn!=null && btn.right!=null){
				grid.Selected = btn.right.gameObject;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Return)){
			UICamera.selectedObject = null;	
			if(grid.Selected!=null){
				grid.Selected.SendMessage("OnClick");
			}
		}
	}
}
