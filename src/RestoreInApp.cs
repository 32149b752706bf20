/*
 * Hides its object on Start and, when clicked, asks the shared ToggleUnlockButton instance to
 * restore in-app purchases, logging an error if no instance exists.
 */
using UnityEngine;

public class RestoreInApp : MonoBehaviour {

	public RestoreInApp() {
		
	}
	
	void Start () {
		
		gameObject.SetActive(false);
	}
	
	void OnClick(){
		
		if(ToggleUnlockButton.Instance)
			ToggleUnlockButton.Instance.RestoreInApps();
		else
			Debug.LogError("RestoreINApp : Toggle unlock button link missing");
			
	}
}
