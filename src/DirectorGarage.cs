/*
 * Puts the garage into a camera-and-effects mode and later undoes it. Open resets effects, enables
 * high resolution, resets the focus and blur icons, saves the camera's local z and hides the car's
 * "Startupobjects" children; Close reverses each step and restores that z. While open, ZoomIn and
 * ZoomOut move the camera along local z between maxZoomOut and maxZoomIn. OnDestroy calls Close
 * and reactivates every object in enableGui.
 */
using UnityEngine;


public class DirectorGarage : MonoBehaviour
{

	public static DirectorGarage instance;
	public GameObject effectsPanel;
	/// <summary>
	/// Index 0 is the focus button and index 1 the blur button; each must have children named
	/// "icon" and "icon_d".
	/// </summary>
	public GameObject[] defaultEffects;

	bool snapShotMode = false;
	public bool SnapShotMode {
		get {
			return snapShotMode;
		}
		set  {
			snapShotMode = value;
		}
	}

	bool focusToggled = false;
	bool blurToggled = false;

	/// <summary>
	/// Set by Open and cleared by Close; ZoomIn and ZoomOut rely on Open having set it first.
	/// </summary>
	Transform targetCam;

	public GameObject[] enableGui;

	public int steps = 10;
	public float maxZoomOut = -25;
	public float maxZoomIn;
	float lastZ;


	void Awake() {
		instance = this;
	}

	void OnDestroy () {
		Close ();
		foreach (GameObject g in enableGui) {
			g.SetActive (true);
		}

		snapShotMode = false;
	}


	void FocusClicked () {
		focusToggled = !focusToggled;
	
		// "icon_d" shows while the filter is on, "icon" while it is off.
		EffectsManager.instance.ToggleFilter (3, focusToggled);
		utiles.findChildByName (defaultEffects [0], "icon_d", false).SetActive (focusToggled);
		utiles.findChildByName (defaultEffects [0], "icon", false).SetActive (!focusToggled);
	}

	void BlurClicked () {
		blurToggled = !blurToggled;
	
		EffectsManager.instance.ToggleFilter (8, blurToggled);
		utiles.findChildByName (defaultEffects [1], "icon_d", false).SetActive (blurToggled);
		utiles.findChildByName (defaultEffects [1], "icon", false).SetActive (!blurToggled);
	}

	void HideAllControls () {
		effectsPanel.SetActive (false);
		foreach (GameObject g in defaultEffects) {
			g.SetActive(false);
		}
	}

	void ShowAllControls () {
		effectsPanel.SetActive (true);
		foreach (GameObject g in defaultEffects) {
			g.SetActive(true);
		}
	}





	public void Open () {
		if(InteriorSwitch.instance != null)
			InteriorSwitch.instance.EnableHighRes();

		if(EffectsManager.instance != null)
			EffectsManager.instance.ResetAll ();

		// Open has just called ResetAll, so the flags and icons are set back to off to match.
		focusToggled = false;
		blurToggled = false;
		utiles.findChildByName (defaultEffects [0], "icon_d", false).SetActive (false);
		utiles.findChildByName (defaultEffects [0], "icon", false).SetActive (true);
		utiles.findChildByName (defaultEffects [1], "icon_d", false).SetActive (false);
		utiles.findChildByName (defaultEffects [1], "icon", false).SetActive (true);


		if(CameraRotate.instance != null) {
			targetCam = CameraRotate.instance.cameraObject.transform; 
			lastZ = targetCam.localPosition.z;
		}

		if (CarInformations.garageCar != null) {
			utiles.enableChildrenByName (CarInformations.garageCar.transform, false, "Startupobjects");
		}
	}


	public void Close () {

		EveryplayManager.StopRecord();

		if(EffectsManager.instance != null)
			EffectsManager.instance.ResetAll ();

		if(InteriorSwitch.instance != null)
			InteriorSwitch.instance.DisableHighRes();

		// Clearing targetCam afterwards makes a second Close, such as the one from OnDestroy, skip
		// this restore.
		if (targetCam != null) {
			targetCam.localPosition = new Vector3 (targetCam.localPosition.x, targetCam.localPosition.y, lastZ);
		}


		targetCam = null;

		if (CarInformations.garageCar != null) {
			utiles.enableChildrenByName (CarInformations.garageCar.transform, true, "Startupobjects");
		}
	}


	public void ZoomIn () {
		float val;
		val = targetCam.localPosition.z;
		// With maxZoomOut -25, maxZoomIn 0 and 10 steps, sVal is 2.5, so a z of -10 becomes -7.5.
		float sVal = Mathf.Abs (maxZoomIn - maxZoomOut) / steps;
		if (val < maxZoomIn) {
			val += sVal;
			targetCam.localPosition = new Vector3 (targetCam.localPosition.x, targetCam.localPosition.y, Mathf.Clamp(val, maxZoomOut, maxZoomIn));
		} else {
			targetCam.localPosition = new Vector3 (targetCam.localPosition.x, targetCam.localPosition.y, maxZoomIn);
		}
	}


	public void ZoomOut () {
		float val;
		val = targetCam.localPosition.z;
		float sVal = Mathf.Abs (maxZoomIn - maxZoomOut) / steps;
		// Steps toward maxZoomOut, or snaps to it once z is at or beyond it.
		if (val > maxZoomOut) {
			val -= sVal;
			targetCam.localPosition = new Vector3 (targetCam.localPosition.x, targetCam.localPosition.y, Mathf.Clamp(val, maxZoomOut, maxZoomIn));
		} else {
			targetCam.localPosition = new Vector3 (targetCam.localPosition.x, targetCam.localPosition.y, maxZoomOut);
		}
	}
}
