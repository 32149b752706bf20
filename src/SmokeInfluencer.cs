/*
 * Trigger zone that starts a car's smoke tinting on entry and stops it on exit, passing itself as
 * the color and distance source.
 */
using UnityEngine;

public class SmokeInfluencer : MonoBehaviour {
	public Color cColor=Color.white;
	public float thresholdDistance=20f;
	
	void OnTriggerEnter(Collider collider) {
		// Only a collider named carcolider counts, in any letter case; its SmokeTrigger is looked
		// up on it or its parents.
		if(collider.name.ToLower()!="carcolider") return;
		var tmp = collider.gameObject.transform.GetComponentInParent<SmokeTrigger>();
		if(tmp!=null) { tmp.StartSmoke(this); }
	}
	
	void OnTriggerExit(Collider collider) {
		if(collider.name.ToLower()!="carcolider") return;
		var tmp = collider.gameObject.transform.GetComponentInParent<SmokeTrigger>();
		if(tmp!=null) { tmp.StopSmoke(this); }
	}
}
