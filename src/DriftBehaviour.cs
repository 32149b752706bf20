/*
 * Makes a car drift while the handbrake is held. It cuts sideways grip to a quarter, moves the
 * center of mass forward and pushes the body toward the steered front-left wheel. Update switches
 * between the two states through loseTraction and gainTraction. Traction returns when motor input
 * is zero, when the handbrake is released, or after one second once the car moves almost straight
 * along its facing. Each frame it also sets the global time scale and turns traction control off
 * when throttle and brake are both pressed; OnGUI draws a drift label and score above the car.
 */
using UnityEngine;

public class DriftBehaviour : MonoBehaviour
{

	public float loseTractionTime = 0;
	public Transform centerOfMass;		//center of mass of the rigidbody
	CarControl control;					//reference to CarControl script
	CarSettings settings;				//reference to CarSettings script
	bool tractionLosed;			//are we waiting until we regain traction?
	/// <summary>
	/// Seconds spent in the current drift; it drives the score and the one-second wait before the
	/// alignment check.
	/// </summary>
	float losedElapsed;
	float orginalFrontGrip;		//store grip value for wheels
	float orginalSideGrip;		//store grip value for wheels
	GameObject wheelDir;		//used to calculate skid force direction
	Vector3 centerOfMassPos;	//center of mass of the rigidbody
	GUIStyle driftGuiStyle;
	Camera mainCamera;
	float score;
	/// <summary>
	/// Magnitude of the push along wheelDir each frame while drifting; ForceMode.Acceleration makes
	/// it independent of mass.
	/// </summary>
	public float skidPushForce = 0.1f;
	public float skidSteerFactor = 1f;
	/// <summary>
	/// Forward local z offset given to the center of mass while drifting; 0.5 moves it from z 0 to
	/// z 0.5.
	/// </summary>
	public float centerOfMassMoveRange = 0.5f;

	Vector3 skidForcePosition = Vector3.zero;
	Vector3 skidForceVector = Vector3.zero;
    /// <summary>
    /// Copied to Time.timeScale on every Update, so it overrides any other setting of the global
    /// time scale while this component runs.
    /// </summary>
    public float timeScale = 1f;
	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}

	/// <summary>
	/// Disables itself when CarSettings or CarControl is missing, because Update uses both. It
	/// records the original grips for gainTraction, forces front-wheel drive, and needs an object
	/// named MainCamera for OnGUI.
	/// </summary>
	void Start ()
	{
		Debug.LogError("============================ is this used ============================== ");
		this.wheelDir = new GameObject();

		this.settings = GetComponent<CarSettings>();
		if (!this.settings)
		{
			this.enabled = false;
			return;
		}

		this.control = GetComponent<CarControl>();
		if (!this.control)
		{
			this.enabled = false;
			return;
		}

		this.settings.tc = true;
		this.tractionLosed = false;

		this.orginalFrontGrip = this.control.ForwardWheelFriction.grip;
		this.orginalSideGrip = this.control.SidewaysWheelFriction.grip;

		this.settings.tc = true;
		this.control.carType = CarType.FWD;

		if (this.centerOfMass)
			this.centerOfMassPos = this.centerOfMass.localPosition;

		mainCamera = GameObject.Find("MainCamera").camera;

		driftGuiStyle = new GUIStyle();
		driftGuiStyle.font = (Font)Resources.Load("911v2", typeof(Font));
		driftGuiStyle.fontSize = 22;
	}

	/// <summary>
	/// Forward grip is never changed, so only side grip and the center of mass are restored;
	/// clearing the skid force stops the push.
	/// </summary>
	void gainTraction ()
	{
		this.settings.tc = true;
		this.tractionLosed = false;

		this.skidForceVector = Vector3.zero;
		if (this.centerOfMass) {
			this.centerOfMass.localPosition = this.centerOfMassPos;
			this.control.FixCenterOfMass();
		}
		this.control.SidewaysWheelFriction.grip = this.orginalSideGrip;
	}

	/// <summary>
	/// Resets the drift timer and score; a side grip of 2 becomes 0.5.
	/// </summary>
	void loseTraction ()
	{
		settings.tc = false;
		tractionLosed = true;
		losedElapsed = 0;
		score = 0;

		if (this.centerOfMass)
		{
			Vector3 forwad = this.centerOfMassPos;
			forwad.z +=  this.centerOfMassMoveRange;
			this.centerOfMass.localPosition = forwad;
			this.control.FixCenterOfMass();
		}

		this.control.SidewaysWheelFriction.grip = this.orginalSideGrip  * 0.25f;
	}

	void Update()
	{
        Time.timeScale = timeScale;
        // Throttle and brake pressed together turn traction control off in either drift state.
        if (control.motorInput > 0 && control.brakeInput > 0)
        {
            settings.tc = false;
        }
        else {
            settings.tc = !this.tractionLosed;
        }
        
		if (this.tractionLosed)
		{
			if(this.control.motorInput == 0)
			{
				gainTraction ();
				return;
			}

			Vector3 angle =  control.WheelFL.transform.eulerAngles;
			angle.y += control.WheelFL.getWheelCollider ().steerAngle * skidSteerFactor;
			wheelDir.transform.eulerAngles = angle;

			Vector3 velNormal = rigidbody.velocity;
			velNormal.Normalize();
			// dot is the cosine between facing and travel direction: 1 means straight ahead, 0
			// sideways, and 0 also when the car is standing still.
			float dot = Vector3.Dot(transform.forward, velNormal);

			// Ends the drift only after one second, once heading and velocity are within about 25
			// degrees of each other (cos 0.9).
			if(losedElapsed>1.0f && 
				dot>0.9f)
			{
				gainTraction();
				return;
			}


			skidForceVector = wheelDir.transform.forward * skidPushForce;

			losedElapsed += Time.deltaTime;

			score = losedElapsed * 10;

			// Runs after the skid force is set, so a released handbrake zeroes this frame's force
			// before AddForce below.
			if (this.control.handbrakeInput == 0)
            {
            	gainTraction();		//handbrake not in use, gain traction to regain control
			}
			// Near-sideways travel (dot below 0.1) adds angular drag to damp the spin; otherwise
			// rotation is left free.
			if(dot < 0.1)
			{
				this.rigidbody.angularDrag = 1.0f;
			}
			else
			{
				this.rigidbody.angularDrag = 0.0f;
			}	
		}
		else
		{
			if (this.control.handbrakeInput > 0)		// check if we are using the handbrake
				loseTraction();		
		}

		// Kept only for the red line drawn in OnDrawGizmos.
		skidForcePosition = this.rigidbody.worldCenterOfMass;

		if (skidForceVector != Vector3.zero)
		{
			rigidbody.AddForce(skidForceVector, ForceMode.Acceleration);
		}
	}

	/// <summary>
	/// Draws editor lines scaled by 30: red for the skid force, blue for velocity and white for the
	/// rear-left wheel's facing.
	/// </summary>
	void OnDrawGizmos () 
	{
		if (!this.control)
			return;

		Color c = Gizmos.color;
		Gizmos.color = Color.red;
		
		Debug.DrawLine (
							skidForcePosition,
							skidForcePosition + this.skidForceVector*30f, 
							Color.red);

		Vector3 start = transform.position;
		start.y += 2;
		Vector3 velocity = rigidbody.velocity * 30;
		Vector3 wheel = this.control.WheelRL.transform.forward * 30;

		Debug.DrawLine (start,
						start + velocity,
						Color.blue);

		Debug.DrawLine (start,
						start + wheel,
						Color.white);

		Gizmos.color = c;
	}
	/// <summary>
	/// The label is red until the score reaches 10 (one second of drift), then green while drifting
	/// and black afterwards. Screen y is flipped because WorldToScreenPoint counts from the bottom.
	/// </summary>
	void OnGUI()
    {
        if (score < 10)
        {
            driftGuiStyle.normal.textColor = Color.red;
        }
        else if (tractionLosed)
        {
            driftGuiStyle.normal.textColor = Color.green;
        }
        else
        {
            driftGuiStyle.normal.textColor = Color.black;
        }

        Vector3 pos = mainCamera.WorldToScreenPoint(gameObject.transform.position);
        GUI.Label(new Rect(pos.x-50, Screen.height - pos.y - 80, 100, 50), "Drifting", driftGuiStyle);
        GUI.Label(new Rect(pos.x - 50, Screen.height - pos.y - 60, 100, 50), "Score : " + (int)score, driftGuiStyle);
	}
}
