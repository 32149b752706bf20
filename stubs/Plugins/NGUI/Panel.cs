// Stand-in for NGUI 2.x UIPanel, UIAnchor and UICamera: panels draw nothing; UICamera keeps the selected/hovered object and raycasts through the physics stand-in.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Nothing is drawn here, so there is no geometry to rebuild.
	public void Refresh() { }

	// The game's NGUI runs the panels' late update on demand; label sizes here are always current.
	public static void lateUpdates() { }
}

public class UIAnchor : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
	static GameObject mSel;

	public static GameObject hoveredObject;
	public static GameObject fallThrough;

	// Changing the selection tells the old object OnSelect(false) and the new one OnSelect(true).
	public static GameObject selectedObject
	{
		get { return mSel; }
		set
		{
			if (mSel == value) return;
			if (mSel != null) mSel.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			mSel = value;
			if (mSel != null) mSel.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Casts a ray from each enabled UI camera through the screen point; false when nothing is hit.
	public static bool Raycast(Vector3 inPos, ref RaycastHit hit)
	{
		foreach (UICamera uc in FindObjectsOfType<UICamera>())
		{
			Camera cam = uc.GetComponent<Camera>();
			if (!uc.enabled || cam == null) continue;
			if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, float.MaxValue)) return true;
		}
		return false;
	}
}
