/*
 * Each physics step picks a gravity direction from the car's height relative to the Gravitron:
 * down when below it, up otherwise, and plain down with no Gravitron. That force is applied only
 * in interstellar scenes, where Start turns off built-in gravity. A car that is tilted too far and
 * nearly still is reset.
 */
using UnityEngine;

public class GravityPull : MonoBehaviour {
	private Gravitron gravitron;
	public float gravity = 9.8f;
	public float vectorAngle =0.0f;
	public float dotProduct = 0.0f;
	// Use this for initialization
	void Start () {

		gravitron= Gravitron.instance;

		if (SceneParameters.Instance.Interstellar)
		{base.rigidbody.useGravity= false;}
	}

	void FixedUpdate() { 
		Vector3 gravityUp = Vector3.down;

		if (gravitron != null) 
		{	
			if (transform.position.y < gravitron.transform.position.y) 
			{
				gravityUp = Vector3.down;
			}else{
				gravityUp = Vector3.up;
			}
		}
		vectorAngle = Vector3.Angle(this.transform.up, gravityUp) ;
		// An upright car under downward gravity gives -1 here.
		dotProduct = Vector3.Dot(this.transform.up, gravityUp) ;

		// Only y is non-zero, so the force is mass times gravity. For example, 1000 kg gives 9800
		// N.
		gravityUp.y = gravityUp.y * (gravity* base.rigidbody.mass);
		
		if (SceneParameters.Instance.Interstellar)
		{ base.rigidbody.AddForce(gravityUp, ForceMode.Force); }
		// Greater than -0.5 means the car's up axis is more than 60 degrees away from the
		// direction opposite gravity.
		if(dotProduct>-0.5f)
		{
			if(base.rigidbody.velocity.magnitude<0.5f)
			{
				 ResetCarNew();
			}

		}

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Stops the car and keeps its yaw. Roll is set to 180 above the Gravitron and 0 below it. The
	/// car is lifted one unit away from the pull and left braking with no throttle or steering.
	/// </summary>
	void ResetCarNew()
	{
		Vector3 newPos = Vector3.up;

		Vector3 rot = transform.localEulerAngles;
		
		rot.x = 0;
		rot.z = 0;
		if (Gravitron.instance != null)
		{
			if (transform.position.y > Gravitron.instance.transform.position.y)
			{
				newPos = Vector3.down;
				rot.x = 0;
				rot.z = 180;
			}else{
				newPos = Vector3.up;
				rot.x = 0;
				rot.z = 0;
			}
		}

		base.rigidbody.velocity = Vector3.zero;
		base.rigidbody.angularVelocity = Vector3.zero;
		
		transform.localEulerAngles = rot;

		// A max step of 100 is larger than the 1-unit offset, so the car moves the full unit at
		// once.
		transform.position = Vector3.MoveTowards(
			transform.position,
			transform.position+(newPos*1.0f),
			100
			);

		CarControl car = this.GetComponent<CarControl>();

		car.brakeInput = 1.0f;
		car.motorInput = 0.0f;
		car.steerInput = 0.0f;
	}
}
