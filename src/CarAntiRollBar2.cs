/*
 * Shifts a center-of-mass marker when the car tilts past rollThreshold and asks CarControl to
 * apply it. While tilted, the car's angular speed is capped at 1 instead of 10. Awake and Start
 * cache the original drag and marker position. OnCarRespawned resets the marker and starts a
 * 30-frame period of very high angular drag, which Update counts down.
 */
using UnityEngine;

public class CarAntiRollBar2 : MonoBehaviour {

	public bool apply;
	public Transform centerOffMass;
	private Vector3 orginalCenterPos;
	
	public float maxRoll;

	public float rollThreshold;
	public float sideRange;
	public float downRange;

    CarControl control;

	
	public float currentAngleX;
	public float currentAngleZ;
	public float currentAngularVel;
	
	private Vector3 temp1,temp2;
	
    float angularDrag;
    void Awake()
    {
        angularDrag = rigidbody.angularDrag;
    }
	void Start () {		
		orginalCenterPos = centerOffMass.localPosition;

        control = gameObject.GetComponent<CarControl>();
	}

    int respawned;
	// Update is called once per frame
	void Update ()
	{
        // OnCarRespawned sets 30: this frame raises drag to 1000, frames 29..2 count down, and at
        // 1 the cached drag is restored.
        if (respawned == 30)
        {
            rigidbody.angularDrag = 1000;
            respawned--;
        }
        else if (respawned > 1)
        {
            respawned--;
        }
        else if (respawned == 1)
        {
            rigidbody.angularDrag = angularDrag;
            respawned--;
        }

		temp1 = transform.localEulerAngles;

		currentAngularVel = rigidbody.angularVelocity.magnitude;
		
		// Euler angles come as 0..360, so values above 180 are mapped to -180..180, e.g. 350
		// becomes -10.
		if (temp1.x > 180)
			temp1.x -= 360;
		if (temp1.z > 180)
			temp1.z-=360;
				
		currentAngleX = temp1.x;
		
		currentAngleZ = temp1.z;

		bool temp = false;

		// left right first
		if (Mathf.Abs(currentAngleZ) < rollThreshold)//No adjust if car is less than 5 degrees off side.
		{
			
		}
		else//If tilting more than that... need adjustment now	
		{			
			temp2 = orginalCenterPos; 
			
			float multiPer = (maxRoll-rollThreshold);
			// With maxRoll 30 and threshold 5, z = 15 gives offset (25 - 15 + 5) / 25 = 0.6 and a
			// shift of 0.4 * sideRange. z = 5 gives offset 1 and no shift. z = -15 gives 1.4, a
			// shift of -0.4 * sideRange, while Abs always lowers the marker.
			float offset = (multiPer - temp1.z + (rollThreshold *  Mathf.Sign(temp1.z))) / multiPer;
			float sideAmount = sideRange - (sideRange * offset);
			float downAmount = downRange - (downRange * offset);			
			temp2.x += sideAmount;
			temp2.y -=  Mathf.Abs(downAmount);	

			temp = true;
		}
		
		// front back last
		if (Mathf.Abs(currentAngleX) < rollThreshold)//No adjust if car is less than 5 degrees off side.
		{
			
		}
		else//If tilting more than that... need adjustment now
		{	
			// This branch restarts from the original position, so when roll and pitch both exceed
			// the threshold, only the pitch shift is kept.
			temp2 = orginalCenterPos; 
			
			float multiPer = (maxRoll-rollThreshold);
			float offset = (multiPer - temp1.x + (rollThreshold *  Mathf.Sign(temp1.x))) / multiPer;			
			float sideAmount = sideRange - (sideRange * offset);			
			float downAmount = downRange - (downRange * offset);			
			temp2.z -= sideAmount;
			temp2.y -=  Mathf.Abs(downAmount);			
			temp = true;			
		}	
		
		// The marker moves every frame, so FixCenterOfMass is called every frame to push it to
		// CarControl.
		if (temp)
		{
			centerOffMass.localPosition = temp2;
			
			control.FixCenterOfMass();
			
			rigidbody.maxAngularVelocity = 1;
		}
		else
		{
			centerOffMass.localPosition = orginalCenterPos;
			
			control.FixCenterOfMass();
			
			rigidbody.maxAngularVelocity = 10;
		}	
	}

    /// <summary>
    /// control is checked for null here because this can run before Start has looked it up.
    /// </summary>
    void OnCarRespawned()
    {
        Debug.Log("CarAntiRollBar2 : ResetCar");
        centerOffMass.localPosition = orginalCenterPos;
        if (control)
            control.FixCenterOfMass();



        respawned = 30;
    }
}
