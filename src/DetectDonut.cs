/*
 * Counts full spins of the car about its own up axis from the rigidbody in FixedUpdate. A spin is
 * tracked only while angular speed is at least 1 and the spin axis lines up with transform.up.
 * While tracking, the signed yaw change of the flattened forward vector is summed; each 360
 * degrees increments totalRotation and sends didDonut to the "MAIN" object.
 */
using UnityEngine;

public class DetectDonut : MonoBehaviour {
	
	
	private CarControl carControl;
	
	public float ln;
 
	public float dt;
	
	public float tt;
	
	float time;
	
	private float lastTime;
	
	public bool rotating = false;
	
	
	GameObject main;
	
	
	
	// Use this for initialization
	void Start () {
		
		main = GameObject.Find("MAIN");
		
		carControl = GetComponent<CarControl>();
		
		ln = rigidbody.angularVelocity.magnitude; 
        dt = Vector3.Dot(rigidbody.angularVelocity / ln, transform.up);		
		
		
		
	}
	
	Vector3 lastPoint;
	float tempRotation;
	public int currentRotation;
	
	public int totalRotation;
	
	public float angle;
		
	void FixedUpdate()
	{
		if(carControl == null) return;
		ln = rigidbody.angularVelocity.magnitude; 
		if(ln < 1f){
			dt = 0;
			tt = 0;
		    rotating = false;
			currentRotation = 0;
		    tempRotation = 0;
		    angle = 0;
		return;
		}
        dt = Vector3.Dot(rigidbody.angularVelocity / ln, transform.up);
		
		// dt is the cosine between the spin axis and up; a magnitude below 0.5 (more than 60
		// degrees off) counts as not spinning flat and clears the sum.
		if(Mathf.Abs(dt) < 0.5f) { 
		
			tt = 0;
			rotating = false;
		
			currentRotation = 0;
		    tempRotation = 0;
		    angle = 0;
		
		
		}else if(rotating == false){
			
			
			tt = 0;
			rotating = true;
			currentRotation = 0;
		    tempRotation = 0;
		    angle = 0;
			lastTime = Time.time;
			lastPoint = transform.TransformDirection(Vector3.forward);
			lastPoint.y = 0.0f;
			
		}
		
		
		if(rotating){
			
			tt = Time.time - lastTime;
			
			Vector3 currentPoint = transform.TransformDirection(Vector3.forward);
			currentPoint.y = 0.0f;
			
			angle =  Vector3.Angle(lastPoint, currentPoint);
			
			
			// Vector3.Angle is unsigned (0 to 180), so a negative cross-product y marks a turn the
			// other way and makes the angle negative.
			if(Vector3.Cross(lastPoint, currentPoint).y < 0.0f)
				angle *= -1.0f;
			
			tempRotation += angle;
					
			lastPoint = currentPoint;
						
			currentRotation = (int)(tempRotation / 360);

			if(Mathf.Abs(tempRotation) >= 360.0f)
			{
				Debug.Log("Donut one time call");
				totalRotation++;
             tempRotation = 0;
			main.SendMessage("didDonut", SendMessageOptions.DontRequireReceiver );
			}		
		}
		
		
	}
	
	public int getFinalScore()
	{
		// Adds any whole turns still held in currentRotation before returning the total.
		if(Mathf.Abs (currentRotation) > 0)
			totalRotation += Mathf.Abs (currentRotation);
		return totalRotation;
		
	}
	
}
