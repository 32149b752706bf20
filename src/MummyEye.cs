/*
 * Turns the object to gaze at a point that eases toward the MainCamera position, and runs only
 * while the object is visible; its Animation is switched off outside three named menu scenes.
 */
using UnityEngine;

public class MummyEye : MonoBehaviour {
	
	private Transform targetCamera;
	public float speed = 1;
	Vector3 pos;

	float deltaTime;
	float oldTime;
	string telvabexCameraName = "MainCamera";
	
	// Use this for initialization
	void Start () {
		if (targetCamera == null) {
			GameObject g = GameObject.Find(telvabexCameraName);
			if (g) {
				targetCamera = g.transform;
				pos = targetCamera.transform.position;
			}
		}

		
		if (Application.loadedLevelName != "MainMenuBurjAlArab" &&
			Application.loadedLevelName != "MainmenuGarage" &&
			Application.loadedLevelName != "MainmenuAirplane") {
			Animation anim = gameObject.GetComponent<Animation>();
			if(anim != null) anim.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		deltaTime = Time.realtimeSinceStartup - oldTime;
		oldTime = Time.realtimeSinceStartup;
		
		if (targetCamera)
		{
			// Eases pos toward the camera by speed × gap × real frame time: with speed 1 and a 0.1
			// s frame, pos closes 10% of the gap.
			pos += speed * (targetCamera.position - pos) * deltaTime;
			transform.LookAt(pos);
		}

	}

	void OnBecameVisible() {
		enabled = true;
		oldTime = Time.realtimeSinceStartup;

		if (targetCamera)
		{
			pos = transform.position;
		}

	}
	
	void OnBecameInvisible() {
		enabled = false;
	}
}
