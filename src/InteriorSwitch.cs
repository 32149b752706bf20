/*
 * Switches the car interior view depending on whether the CamFixTo camera mode is enabled, using a
 * CarInterior found among the parents of the camera's target. Awake sets instance, but camFixTo is
 * only looked up in Start, so the public methods need Start to have run first.
 */
using UnityEngine;

public class InteriorSwitch : MonoBehaviour
{

	public static InteriorSwitch instance;

	CamFixTo camFixTo;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		camFixTo = GetComponent<CamFixTo> ();
	}

	public void CallRetarget ()
	{
		bool camFixToFlag = camFixTo.enabled;
		CarInterior interior = camFixTo.Pos.GetComponentInParent<CarInterior> ();
		if (camFixToFlag && interior != null) {
			interior.ReTarget ();
		}
	}

	/// <summary>
	/// With the fixed camera on, it retargets the interior; with it off, it asks ChangeTarget to
	/// switch to normal. Then it passes the camera flag to ShowInterior.
	/// </summary>
	void Next ()
	{
		bool camFixToFlag = camFixTo.enabled;
		CarInterior interior = camFixTo.Pos.GetComponentInParent<CarInterior> ();
		if (camFixToFlag) {
			if (interior != null) {
				interior.ReTarget ();
			}
		} else if (ChangeTarget.instance != null) {
			ChangeTarget.instance.SwitchToNormal ();
		}

		if (interior == null) {
			return;
		}

		interior.ShowInterior (camFixToFlag);
	}
	/// <summary>
	/// Shows the interior unconditionally, skipping the retarget and camera-flag logic of Next.
	/// </summary>
	public void EnableHighRes ()
	{
		CarInterior interior = camFixTo.Pos.GetComponentInParent<CarInterior> ();
		if (interior == null) {
			return;
		}
		interior.ShowInterior (true);
	}
	public void DisableHighRes ()
	{
		Next ();
	}
}
