/*
 * Appends "head_clicked" to the parent Tiger's events when clicked, and adds a CaptureInput
 * component if none is present.
 */
using UnityEngine;

public class TigerHead : MonoBehaviour {
	
	public Tiger tiger;
	
	// Use this for initialization
	void Start () {
		if(tiger == null) {
			tiger = gameObject.GetComponentInParent<Tiger>();	
		}
		
		if(gameObject.GetComponent<CaptureInput>() == null) {
			gameObject.AddComponent<CaptureInput>();
			
		}
	}
	
	void OnMouseDown()
    {
		tiger.Events.Add("head_clicked");
	}
}
