/*
 * Each frame, a ray is cast down from the wheel collider, reaching suspension distance plus
 * radius, and this object is moved to one radius above the hit point.
 */
using UnityEngine;

public class NewWheelPosition : MonoBehaviour {

public WheelCollider WheelCol;

private Vector3 newPos;

void Update () {
		RaycastHit hit;
		if (Physics.Raycast (WheelCol.transform.position, -WheelCol.transform.up, out hit , WheelCol.suspensionDistance + WheelCol.radius)) {
			// A trigger hit leaves the position unchanged.
			if (hit.collider.isTrigger) {
				newPos = transform.position;
			}
			else {
				newPos = hit.point + (WheelCol.transform.up * WheelCol.radius);
			}
		} else {
			// On a miss, the object sits at full suspension drop.
			newPos = WheelCol.transform.position - (WheelCol.transform.up * WheelCol.suspensionDistance);
		}
		transform.position = newPos;
	}
}
