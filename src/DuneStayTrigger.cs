/*
 * Applies uphill drag to cars inside the dune zone and reports the player's car entering and
 * leaving it to DuneManager. On enter, a CarSand effect is attached to the car; on exit, drag is
 * set to zero and that child is destroyed. On each physics step inside the zone, drag is scaled by
 * how far the velocity points against dunesGravityDir's up axis and by how close the car is to
 * dunesGravityDir.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DuneStayTrigger : MonoBehaviour 
{
	//Representative DuneManager
	[HideInInspector()]
	public DuneManager dm;

	public Transform dunesGravityDir;
	public float dunesPowerDot;
	public float dunesPowerDist;
	public float DunesDrag = 100f;
	public float dunesGravityPower = 10f;
	public float dunesPowerRange = 200f;
	public GameObject Effect;
	
	
	// Use this for initialization
	void Start () 
	{
		if(dunesGravityDir==null)
			dunesGravityDir = transform;
	}
	
	// Trigger 
	public void OnTriggerEnter (Collider collision)
	{
		if(!collision.name.ToLower().Equals("carcolider"))
			return;
		
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		CaptureInput captureInput = collision.GetComponent<CaptureInput>();
		// The effect is added for any car without CaptureInput, not only the first car.
		if(carControl!=null && captureInput==null && Effect!=null)
		{
			GameObject effect = (GameObject)Instantiate(Effect);
			effect.name = "CarSand";
			effect.transform.parent = carControl.transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localRotation = Quaternion.identity;
			effect.transform.localScale = Vector3.one;		
		}
		
		//if ghost is playing then do nothing.
		
		if(dm!=null && dm.carMain)
			if(captureInput==null)
				if(dm.carMain.Cars[0] == carControl) 
					dm.StayEnter();
	}
	
	public void OnTriggerExit (Collider collision)
	{
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		CaptureInput captureInput = collision.GetComponent<CaptureInput>();
		if(carControl!=null && captureInput==null)
		{
			carControl.DunesDrag = 0;

			// Looks the effect up by the name given to it on enter.
			Transform carSand = utiles.findChildByName<Transform>(carControl.transform, "CarSand");
			if(carSand != null) Destroy(carSand.gameObject);
		}
		
		//if ghost is playing then do nothing.
		
		if(dm!=null && dm.carMain)
			if(captureInput==null)
				if(dm.carMain.Cars[0] == carControl) 
					dm.StayExit();
		
	}
	
	public void OnTriggerStay (Collider collision)
	{
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		CaptureInput captureInput = collision.GetComponent<CaptureInput>();
		if(carControl!=null && captureInput==null)
		{

			DuneClimb dc =carControl.gameObject.GetComponent<DuneClimb>();
			dunesPowerDist = Vector3.Distance(carControl.transform.position, dunesGravityDir.position);
			dunesPowerDot = Vector3.Dot(carControl.rigidbody.velocity.normalized, dunesGravityDir.up); 


			if(dc== null)
				carControl.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * DunesDrag * Mathf.Max(0f, (dunesPowerRange - dunesPowerDist)/dunesPowerRange);
			else
				carControl.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * dc.DunesDrag * Mathf.Max(0f, (dc.dunesPowerRange - dunesPowerDist)/dc.dunesPowerRange);
		}
	}
}
