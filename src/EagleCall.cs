/*
 * Calls the scene's Eagle to land on this object after the object has stayed nearly still, and
 * sends the eagle off once it moves. Checks run about once per second and start 10 seconds after
 * level load. Each check adds the distance moved to moveAmount and counts still checks in
 * underThresholdTime. Landing parents the eagle here and tells MAIN about the first sit.
 */
using UnityEngine;

public class EagleCall : MonoBehaviour {
	public float MoveThreshold = 0.10f;
	public float StayTime = 5;


	float underThresholdTime = 0;
	Vector3 lastPos = Vector3.zero;
	

	float elapsed = 2;
	Eagle eagle;
	float moveAmount = 0;
	bool eagleIsComming = false;
	float startTime;
		bool firstSit = false;

	// Use this for initialization
	void Start () {
		eagle = FindObjectOfType(typeof(Eagle)) as Eagle;
		if(eagle == null) {
			enabled = false;
		}
		startTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		if(elapsed < 1) {
			return;
		} else {
			elapsed = 0;
		}
		if(Time.timeSinceLevelLoad - startTime < 10) return;
		Vector3 delta = transform.position - lastPos;
		lastPos = transform.position;
		moveAmount += delta.magnitude;
		if(moveAmount > MoveThreshold) {
			if(eagleIsComming) {
				eagle.TakeOff();
				eagleIsComming = false;
				eagle.OnLand -= onEagleLand;
				eagle.transform.parent = null;
			}
			moveAmount = 0;
			underThresholdTime = 0;
		} else {
			// This counts checks, not seconds, so a StayTime of 5 means five still checks, about
			// five seconds.
			underThresholdTime += 1;
			if(underThresholdTime >= StayTime) {
				if(!eagleIsComming) {
					eagleIsComming = true;
					Vector3 v = utiles.findChildByName<Transform>(transform,"Falconsit").position;
					eagle.collider.enabled = false;
					eagle.OnLand += onEagleLand;
					eagle.ComeTo(v);
				}
			}
		}
	}
	void onEagleLand() {
		eagle.transform.parent = transform;
		if(!firstSit) {
			GameObject.Find("MAIN").SendMessage("EagleSits",SendMessageOptions.DontRequireReceiver);
			firstSit = true;
		}
	}

}
