/*
 * Passes the player's car reaching this trigger to its DuneManager's Exit. Colliders not named
 * carcolider (in any case) and colliders carrying CaptureInput are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DuneExitTrigger : MonoBehaviour 
{
	//Representative DuneManager
	[HideInInspector()]
	public DuneManager dm;


	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Trigger
	public void OnTriggerEnter (Collider collision)
	{
		if(!collision.name.ToLower().Equals("carcolider"))
			return;
		
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		CaptureInput captureInput = collision.GetComponent<CaptureInput>();
		// dm is set by DuneManager.Start, and only the first car in CarMain.Cars counts.
		if(dm!=null && dm.carMain)
			if(captureInput==null)
				if(dm.carMain.Cars[0] == carControl) dm.Exit();
	}
}
