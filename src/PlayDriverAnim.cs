/*
 * PlayAnimation finds the scene's DriverCustomizer and sends it a playLookAtAnimation message. If
 * no DriverCustomizer exists, it does nothing.
 */
using UnityEngine;

public class PlayDriverAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {	
	}
	
	void PlayAnimation () 
    {
	    DriverCustomizer driverCusomizer = FindObjectOfType<DriverCustomizer> ();
	    if (driverCusomizer != null) {
	        driverCusomizer.gameObject.SendMessage ("playLookAtAnimation");
	    }
	}
}
