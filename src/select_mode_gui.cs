using UnityEngine;

/// <summary>
/// Keyboard navigation for mode buttons in a grid: A or Left and D or Right move the selection to
/// the current button's left or right neighbour, and Return clears the UI camera's selection and
/// sends OnClick to the selected button.
/// </summary>
public class select_mode_gui : MonoBehaviour {

	public UIGridSelected grid;
	// Use this for initialization
	void Awake () {
	
	}

	/// <summary>
	/// Gives null if no object is selected or it has no T component.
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
			ModeButton btn = getSelected<ModeButton>();
			// A missing neighbour leaves the selection unchanged, so it never wraps around.
			if(btn!=null && btn.left!=null){
				grid.Selected = btn.left.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
			ModeButton btn = getSelected<ModeButton>();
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
