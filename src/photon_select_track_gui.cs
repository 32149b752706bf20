/*
 * Lets the keyboard move the selection across track buttons in a grid. A or Left and D or Right
 * move to the selected button's Left or Right neighbour when one exists, and Return clears the UI
 * camera's selection and sends OnClick to the selected button. Awake stores the instance in a
 * static field.
 */
using UnityEngine;

public class photon_select_track_gui : MonoBehaviour {

	public UIGridSelected grid;
	public static photon_select_track_gui Instance;
	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// Returns null when nothing is selected or the selection lacks a T component.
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
	
		// Only one key acts per frame; Left keys take precedence over Right, and both over Return.
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)){
			PhotonTrackButton btn = getSelected<PhotonTrackButton>();
			if(btn!=null && btn.Left!=null){
				grid.Selected = btn.Left.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)){
			PhotonTrackButton btn = getSelected<PhotonTrackButton>();
			if(btn!=null && btn.Right!=null){
				grid.Selected = btn.Right.gameObject;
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
