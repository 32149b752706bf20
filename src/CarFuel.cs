using UnityEngine;

/// <summary>
/// Burns fuel by distance driven and stops the car once the tank is empty.
/// </summary>
public class CarFuel : MonoBehaviour
{
	public float		maxLiter;
	public float 		currentLiter;
	public float		spendRate;
	
	public float		distantPassed;
	
	// Use this for initialization
	void  Start ()
	{
	
	}
	
	// Update is called once per frame
	void  Update ()
	{
		Vector2 vec = new Vector2 ( Vector3.Dot(rigidbody.velocity, transform.forward), Vector3.Dot(rigidbody.velocity, transform.right) );
		float skm = vec.magnitude;						// Speed In Meter/second
		float km = skm * 3.6f;							// Speed In km/h
		// 20 m/s is 72 km/h; over a 0.02 s frame that is 72*0.02/3600 = 0.0004 km.
		float distant = km * Time.deltaTime / 3600;		// Travelling distant in this flame
		
		distantPassed += distant;
		
		currentLiter -= distant * spendRate;
		
		// Empty tank: clamp at zero, cut throttle, full brake, ignore player input.
		if ( currentLiter < 0 )
		{
			currentLiter = 0;
			
			CarControl c = gameObject.GetComponent<CarControl>();
			c.motorInput = 0;
			c.brakeInput = 1;
			c.readUserInput = false;
		}
	}
}
