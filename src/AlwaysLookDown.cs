/*
 * Every LateUpdate, in edit mode too, points the object's forward axis straight down.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlwaysLookDown : MonoBehaviour {

	void LateUpdate () {
	    transform.rotation = Quaternion.LookRotation (Vector3.down);
	}
}
