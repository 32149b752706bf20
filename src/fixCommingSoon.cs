/*
 * On each enable, turns off its UILabelDynamic when the parent has at least one other child.
 */
using UnityEngine;

public class fixCommingSoon : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable () {
 
		if (this.transform.parent.transform.childCount > 1)
        {
			this.GetComponent<UILabelDynamic>().enabled = false;
		}
	}
	void OnDisable () {
	}
}
