/*
 * Shows and hides the scene object named TellAFriend from a button, starting it hidden. Each click
 * flips its active state, showing the icon_d texture while it is visible and icon while it is
 * hidden. If no such object exists, clicks do nothing.
 */
using UnityEngine;

public class ShareButtonToggle : MonoBehaviour {

	public GameObject toggleTarget;
	private UITextureDynamic icon;
	private UITextureDynamic icon_d;

	void Start () {
		
		toggleTarget = GameObject.Find("TellAFriend");

		if (toggleTarget != null)
			toggleTarget.SetActiveRecursively(false);

		icon = transform.FindChild("icon").gameObject.GetComponent<UITextureDynamic>();
		icon_d = transform.FindChild("icon_d").gameObject.GetComponent<UITextureDynamic>();

	}

	void OnClick () {
		if (toggleTarget == null)
		{
			return;
		}
		
		if (!toggleTarget.active)
		{
			icon.enabled = false;
			icon_d.enabled = true;
			toggleTarget.SetActiveRecursively(true);

		}
		else
		{
			icon.enabled = true;
			icon_d.enabled = false;

			toggleTarget.SetActiveRecursively(false);
		}
	}
	
}
