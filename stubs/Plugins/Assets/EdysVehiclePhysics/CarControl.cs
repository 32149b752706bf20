// Stand-in for Edy's Vehicle Physics CarControl: holds the driver inputs, light/horn/siren flags, wheels, friction and ground state the game writes and reads (no physics of its own).
using UnityEngine;

public enum CarType { AWD, FWD, RWD }

[System.Serializable]
public class CarFrictionCurve
{
    public float grip = 1000f;
    public float drift = 500f;
}

public class CarControl : MonoBehaviour
{
    public CarWheel WheelFL, WheelFR, WheelRL, WheelRR;
    public Transform CenterOfMass;
    public CarType carType = CarType.RWD;

    public float steerInput, motorInput, brakeInput, handbrakeInput;
    public int gearInput = 1;
    public bool readUserInput = true;

    public bool honkHorn, sirenOn, lightsOn, hazardsOn, flagOut;
    public bool visible = true;

    public CarFrictionCurve ForwardWheelFriction = new CarFrictionCurve();
    public CarFrictionCurve SidewaysWheelFriction = new CarFrictionCurve();
    public bool enableStability = true;
    public float stableValue = 1f;
    public float DunesDrag;

    // Set by the host (the engine's physics is not rebuilt): which wheels touch the ground.
    public bool wheelFlOnGround = true, wheelFrOnGround = true, wheelRlOnGround = true, wheelRrOnGround = true;
    public bool grounded => wheelFlOnGround || wheelFrOnGround || wheelRlOnGround || wheelRrOnGround;
    public bool isOnGround => grounded;

    // The centre of mass last applied, in the car's local space.
    public Vector3 appliedCenterOfMass;

    public void SetCenterOfMass(Vector3 localPosition) { appliedCenterOfMass = localPosition; }

    public void FixCenterOfMass()
    {
        if (CenterOfMass != null) SetCenterOfMass(CenterOfMass.localPosition);
    }
}
