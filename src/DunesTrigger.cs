/*
 * A standalone dune zone that applies the same direction- and distance-based drag as
 * DuneStayTrigger and shows a running timer while the first car of CarMain is inside. Enter and
 * exit switch the GUI on or off a frame later through setGuiActive. Update counts time only while
 * that GUI is active, and every car leaving the zone has its drag set to zero.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class DunesTrigger : MonoBehaviour 
{
	public TimedObject dunesGui;
	
	public float timer = 0;
	public Transform dunesGravityDir;
	public float dunesPowerDot;
	public float dunesPowerDist;
	
	public float DunesDrag = 100f;
	public float dunesGravityPower = 10f;
	public float dunesPowerRange = 200f;

	private CarMain carMain;

	
	// Use this for initialization
	void Start () 
	{
		carMain = (CarMain)FindObjectOfType(typeof(CarMain));

		// Hidden at start so that Update does not count time before the car enters.
		dunesGui.gameObject.SetActive(false);

		if(dunesGravityDir==null)
			dunesGravityDir = transform;
	}
	
	// Triggers
	public void OnTriggerEnter (Collider collision)
	{
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		
		// Only the first car starts the timer, while other cars still get drag in OnTriggerStay.
		if(carMain && carMain.Cars[0]==carControl)
		{
			timer = 0;
			StartCoroutine(setGuiActive(true));
		}		
	}
	
	public void OnTriggerExit (Collider collision)
	{
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		if(carControl!=null)
		{
			carControl.DunesDrag = 0;
		}
		
		if(carMain && carMain.Cars[0]==carControl)
		{
			timer = 0;
			StartCoroutine(setGuiActive(false));
		}
	}

	IEnumerator setGuiActive (bool val)
	{
		// The change is deferred to the end of the frame, so that frame's Update still sees the
		// old active state.
		yield return new WaitForEndOfFrame();
		dunesGui.gameObject.SetActive(val); 
	}
	
	void Update ()
	{
		if(dunesGui.gameObject.activeSelf)
		{
			timer += Time.deltaTime;
			dunesGui.Set(timer.ToString("0.0"), string.Empty, true);
		}
		
	}
	
	void OnTriggerStay (Collider collision)
	{
		CarControl carControl = utiles.GetComponetInParent<CarControl>(collision.transform);
		if(carControl!=null)
		{
			dunesPowerDist = Vector3.Distance(carControl.transform.position, dunesGravityDir.position);
			dunesPowerDot = Vector3.Dot(carControl.rigidbody.velocity.normalized, dunesGravityDir.up); 
			carControl.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * DunesDrag * Mathf.Max(0f, (dunesPowerRange - dunesPowerDist)/dunesPowerRange);
		}
	}
}
