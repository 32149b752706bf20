/*
 * Drives a car's start-up lights. Start, or Reset, launches a coroutine that waits two seconds,
 * finds the CarControl, the Startupobjects child and the Startuplights animation, and then sets
 * the lights by the scene's time of day. After another two seconds, Update takes over and mirrors
 * CarControl.lightsOn each frame. isLightOn records which cross-fade last played, so each one runs
 * only on a change.
 */
using UnityEngine;
using System.Collections;

public class Lights : MonoBehaviour {

	CarControl carControl;
	public Transform startupObject;

	public Animation lightAnimation;
	public bool isLightOn;
	bool startUpdate;
	public string lightsUp = "lightsUp";
	public string lightsDown = "lightsDown";

	// Use this for initialization
	void Start () {
		Reset ();
	}

	IEnumerator StartAnimation()
	{
		yield return new WaitForSeconds(2);
		if (carControl == null)
			carControl = GetComponent<CarControl>();
		
		if ( startupObject== null)
			startupObject = utiles.findChildByName<Transform>(transform,"Startupobjects", false);
		
		if ( lightAnimation== null)
			lightAnimation = utiles.findChildByName<Animation>(transform,"Startuplights", false);

		if ( startupObject== null) {
			Debug.LogError ("=============== no Startuplights on the car ", this.gameObject);
			yield break;
		}

		
		// A Sun scene parameter means daytime, so the startup objects are hidden and lightsOn is
		// false; otherwise both are switched on.
		bool dayTime = SceneParameters.ParamExist("Sun");
		startupObject.gameObject.SetActive(!dayTime);
		carControl.lightsOn = !dayTime;
		if (dayTime) {
			if (isLightOn) {
				if (lightAnimation != null) lightAnimation.CrossFade(lightsDown);
				isLightOn = false;
			}
		} else {
			if (!isLightOn) {
				if (lightAnimation != null) lightAnimation.CrossFade(lightsUp);
				isLightOn = true;
			}
		}
		yield return new WaitForSeconds(2);
		startUpdate = true;
	}
	internal void Reset () {
		StartCoroutine (StartAnimation ());
	}	
	// Update is called once per frame
	void Update () {
		// Stays idle until the start-up coroutine has finished both waits.
		if (!startUpdate) return;

		if (carControl == null || startupObject == null) return;
		
		if (carControl.lightsOn) {
			if (!startupObject.gameObject.activeSelf)
				startupObject.gameObject.SetActive (true);
			if (lightAnimation != null && !isLightOn) {
				lightAnimation.CrossFade(lightsUp);
				isLightOn = true;
			}
		} else {
			if (startupObject.gameObject.activeSelf)
				startupObject.gameObject.SetActive (false);
			if (lightAnimation != null && isLightOn) {
				lightAnimation.CrossFade(lightsDown);
				isLightOn = false;
			}
		}
	}
}
