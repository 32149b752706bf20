/*
 * A click unselects the grid's current item and forces the target object selected. Select and
 * DeSelect swap which of the children "icon" and "icon_d" are shown.
 */
using UnityEngine;

public class PaggingButtonClick : MonoBehaviour {
	public GameObject targetObject;
	public UIGridSelected grid;
	void Start () {}
	void OnClick () {
		// grid.Selected must already be set, or this call fails.
		grid.Selected.SendMessage("OnUnSelectItem");
		grid.ForceSelected(targetObject);
	}
	void Select () {
		utiles.enableChildrenByName (gameObject.transform, false, "icon");
		utiles.enableChildrenByName (gameObject.transform, true, "icon_d");
	}

	void DeSelect () {
		utiles.enableChildrenByName (gameObject.transform, true, "icon");
		utiles.enableChildrenByName (gameObject.transform, false, "icon_d");
	}
}
