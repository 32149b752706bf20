using UnityEngine;

/// <summary>
/// The steering wheel device (DirectInput wheel with force feedback) as WheelCtrl uses it: axes,
/// buttons and the force effects played on it. No wheel is attached in this build, so IsConnected
/// is false, the axes read 0 and the buttons up; the forces asked for are kept.
/// </summary>
public class WheelInput
{
	private static WheelInput instance;

	/// <summary>Device the buttons are read from; -1 while no wheel is attached.</summary>
	public int currentDeviceID = -1;

	private float steer;

	private float throttle;

	private float brake;

	private bool[] buttons = new bool[13];

	/// <summary>Last spring force asked for: offset, saturation and coefficient in percent.</summary>
	internal Vector3 springForce;

	/// <summary>Last constant force (-100..100) while one plays, and the force coordinate.</summary>
	internal int constantForce;

	internal bool constantForceOn;

	internal float forceCoordinate;

	public static WheelInput Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new WheelInput();
			}
			return instance;
		}
	}

	public bool IsConnected() { return currentDeviceID >= 0; }

	public bool IsGamepad() { return false; }

	public bool HasForceFeedback() { return IsConnected(); }

	/// <summary>Reads the device; with none attached everything is released.</summary>
	public void GetInput()
	{
		if (!IsConnected())
		{
			steer = 0f;
			throttle = 0f;
			brake = 0f;
			for (int i = 0; i < buttons.Length; i++)
				buttons[i] = false;
		}
	}

	/// <summary>Steering -1..1 scaled by sensitivity.</summary>
	public float GetSteer(float sensitivity) { return Mathf.Clamp(steer * sensitivity, -1f, 1f); }

	public float GetThrottle() { return throttle; }

	public float GetBrake() { return brake; }

	private bool Button(int i, int device) { return device == currentDeviceID && IsConnected() && buttons[i]; }

	public bool Button0(int device) { return Button(0, device); }
	public bool Button1(int device) { return Button(1, device); }
	public bool Button2(int device) { return Button(2, device); }
	public bool Button3(int device) { return Button(3, device); }
	public bool Button4(int device) { return Button(4, device); }
	public bool Button5(int device) { return Button(5, device); }
	public bool Button6(int device) { return Button(6, device); }
	public bool Button7(int device) { return Button(7, device); }
	public bool Button8(int device) { return Button(8, device); }
	public bool Button9(int device) { return Button(9, device); }
	public bool Button10(int device) { return Button(10, device); }
	public bool Button11(int device) { return Button(11, device); }
	public bool Button12(int device) { return Button(12, device); }

	public void PlaySpringForce(int offsetPercentage, int saturationPercentage, int coefficientPercentage)
	{
		springForce = new Vector3(offsetPercentage, saturationPercentage, coefficientPercentage);
	}

	public void PlayConstantForce(int force)
	{
		constantForce = force;
		constantForceOn = true;
	}

	public void StopConstantForce()
	{
		constantForceOn = false;
		constantForce = 0;
	}

	public void SetForceCoordinate(float y)
	{
		forceCoordinate = y;
	}

	/// <summary>Releases the device; the next Instance starts afresh.</summary>
	public void SelfDestruct()
	{
		StopConstantForce();
		if (instance == this)
		{
			instance = null;
		}
	}
}
