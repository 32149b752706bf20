/*
 * OnOK destroys the whole root hierarchy, not only this object.
 */
using UnityEngine;

public class achievement_rules : MonoBehaviour {	
	void Start () {
	}
	
	void OnOK () { 
		Destroy(gameObject.transform.root.gameObject);
	}
}
