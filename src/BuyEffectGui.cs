/*
 * Keyboard navigation for a grid of effect buttons. Each frame, Left or A moves the grid selection
 * to the selected EffectButton's Left neighbour, and Right or D moves it to the Right neighbour,
 * when that neighbour exists. Return clears the UI camera's selected object.
 */
using UnityEngine;

public class BuyEffectGui : MonoBehaviour {

    /// <summary>
    /// Returns the component T on the grid's selected object, or null when nothing is selected.
    /// </summary>
    private T getSelected<T>() where T : Component
    {
        GameObject sel = grid.Selected;
        if (sel != null)
        {
            return sel.GetComponent<T>();
        }
        return null;
    }



    void Awake()
    {
        Debug.Log("BuyEffectGui->Awake");
    }



	// Use this for initialization
	void Start () {
	
	}
	
	
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
			EffectButton eb = getSelected<EffectButton>();
			if (eb != null && eb.Left != null) {
				grid.Selected = eb.Left.gameObject;
			}
		} else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {
			EffectButton sb = getSelected<EffectButton>();
			if (sb != null && sb.Right != null) {
				grid.Selected = sb.Right.gameObject;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Return)) {
			UICamera.selectedObject = null;
		}
	}

    public UIGridSelected grid;
}
