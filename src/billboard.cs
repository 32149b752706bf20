using UnityEngine;

/// <summary>
/// Turns the object to face away from the main camera each frame, or from the cone camera while
/// time is paused.
/// </summary>
public class billboard : MonoBehaviour {
	private Vector3 forward;
	private GameObject mainCamera;
	private GameObject mainConeCamera;
	// Use this for initialization
	void Start () {
		mainCamera = GameObject.Find("MainCamera");
		mainConeCamera = GameObject.Find("MainConeCamera");
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if( mainCamera != null )
		{
			
			forward = transform.position - mainCamera.transform.position;
			// if we are in paused situations change camera
			if(mainConeCamera != null && Time.timeScale == 0)
			{
				forward = transform.position - mainConeCamera.transform.position;
			}
		
			forward.Normalize();
			
			transform.forward = forward;
		}else{
			// Without a main camera at start the script switches itself off for good, since the
			// lookup is not retried.
			enabled = false;
		}
	}
}
