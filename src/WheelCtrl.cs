/*
 * Wraps a steering wheel device behind one scene component. It polls that device each frame and
 * copies its axes and buttons into an InputValue on request. It also drives a spring force
 * feedback effect from three percentages. Three of the buttons cycle through those percentages and
 * adjust them while the game runs. When the device wrapper could not be obtained, every call
 * leaves the device alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelCtrl : MonoBehaviour
{
	/// <summary>
	/// Snapshot of one poll, filled field by field by GetInputValue into an instance the caller
	/// owns.
	/// </summary>
	public class InputValue
	{
		public float steering;

		public float accelerator;

		public float brake;

		public bool paddleLeft;

		public bool paddleRight;

		public bool pit;

		public bool water;

		public bool scroll;

		public bool flash;

		public bool wiper;

		public bool sp;

		public bool spUp;

		public bool spDown;

		public bool radio;

		public bool l3;

		public bool r3;
	}

	private bool isEnabled;

	public WheelInput dinput;

	private InputScan inputScan;

	private float ffbMax = 100f;

	private bool waitForFeedback;

	private float elapsedTime;

	/// <summary>
	/// offsetPercentage and coefficientPercentage move in steps of 5 within -100..100,
	/// saturationPercentage within 0..100; optionIndex (0, 1, 2) picks which one the option buttons
	/// change.
	/// </summary>
	private int offsetPercentage;

	private int saturationPercentage = 100;

	private int coefficientPercentage = 100;

	private int optionIndex;

	/// <summary>
	/// Last seen pressed state per method name, so processAction acts once per press.
	/// </summary>
	private Dictionary<string, bool> buttonBools = new Dictionary<string, bool>();

	/// <summary>
	/// Returns the first WheelCtrl found in the scene, or creates one on a hidden GameObject;
	/// AddComponent runs Awake at once.
	/// </summary>
	public static WheelCtrl instance()
	{
		WheelCtrl wheelCtrl = Object.FindObjectOfType<WheelCtrl>();
		if (wheelCtrl == null)
		{
			GameObject wheelObject = new GameObject("Steering Wheel");
			wheelObject.hideFlags = HideFlags.HideInHierarchy;
			wheelCtrl = wheelObject.AddComponent<WheelCtrl>();
		}
		return wheelCtrl;
	}

	private void Awake()
	{
		// If either step throws, the error is only printed and dinput may stay null, which the
		// null checks below tolerate.
		try
		{
			inputScan = base.gameObject.AddComponent<InputScan>();
			dinput = WheelInput.Instance;
		}
		catch
		{
			print("Error instantiating WheelInput");
		}
		IsEnabled = true;
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			if (isEnabled != value)
			{
				isEnabled = value;
			}
		}
	}

	/// <summary>
	/// Disables polling and releases the device wrapper so it is not used after this component is
	/// gone.
	/// </summary>
	private void OnDestroy()
	{
		IsEnabled = false;
		if (dinput != null)
		{
			dinput.SelfDestruct();
			dinput = null;
		}
	}

	private void Update()
	{
		if (IsEnabled && dinput != null)
		{
			dinput.GetInput();
		}
	}

	public bool IsConnected()
	{
		// A gamepad does not count as a connected wheel.
		return dinput != null && dinput.IsConnected() && !dinput.IsGamepad();
	}

	public void GetInput()
	{
		if (dinput != null)
		{
			dinput.GetInput();
		}
	}

	public bool HasForceFeedback()
	{
		return dinput != null && dinput.HasForceFeedback();
	}

	public void SetForceCoordinate(float y)
	{
		if (dinput != null)
		{
			dinput.SetForceCoordinate(y);
		}
	}

	/// <summary>
	/// Fires only on a press, not on hold or release. With the key absent, true is stored as false
	/// first, so func is invoked, then true is recorded. Later true calls match and do nothing. A
	/// false call only records the release.
	/// </summary>
	private void processAction(bool incomming, string func)
	{
		if (!buttonBools.ContainsKey(func))
		{
			buttonBools.Add(func, false);
		}
		if (buttonBools[func] != incomming)
		{
			if (!buttonBools[func])
			{
				// Runs the method named by func through Unity's Invoke, so the string must match a
				// method on this class.
				Invoke(func, 0f);
			}
			buttonBools[func] = incomming;
		}
	}

	private void ChangeOption()
	{
		// Cycles 0 → 1 → 2 → 0.
		if (optionIndex < 2)
		{
			optionIndex++;
		}
		else
		{
			optionIndex = 0;
		}
		if (optionIndex == 0)
		{
			Debug.Log("Changed to offsetPercentage.");
		}
		else if (optionIndex == 1)
		{
			Debug.Log("Changed to saturationPercentage.");
		}
		else if (optionIndex == 2)
		{
			Debug.Log("Changed to coefficientPercentage.");
		}
	}

	private void IncreaseOption()
	{
		if (optionIndex == 0)
		{
			// Values move in steps of 5 from their start, so 95 becomes 100, and 100 stays at 100.
			if (offsetPercentage < 100)
			{
				offsetPercentage += 5;
			}
			else
			{
				offsetPercentage = 100;
			}
			Debug.Log("offsetPercentage -> " + offsetPercentage);
		}
		else if (optionIndex == 1)
		{
			if (saturationPercentage < 100)
			{
				saturationPercentage += 5;
			}
			else
			{
				saturationPercentage = 100;
			}
			Debug.Log("saturationPercentage -> " + saturationPercentage);
		}
		else if (optionIndex == 2)
		{
			if (coefficientPercentage < 100)
			{
				coefficientPercentage += 5;
			}
			else
			{
				coefficientPercentage = 100;
			}
			Debug.Log("coefficientPercentage -> " + coefficientPercentage);
		}
	}

	private void DecreaseOption()
	{
		if (optionIndex == 0)
		{
			if (offsetPercentage > -100)
			{
				offsetPercentage -= 5;
			}
			else
			{
				offsetPercentage = -100;
			}
			Debug.Log("offsetPercentage -> " + offsetPercentage);
		}
		else if (optionIndex == 1)
		{
			if (saturationPercentage > 0)
			{
				saturationPercentage -= 5;
			}
			else
			{
				saturationPercentage = 0;
			}
			Debug.Log("saturationPercentage -> " + saturationPercentage);
		}
		else if (optionIndex == 2)
		{
			if (coefficientPercentage > -100)
			{
				coefficientPercentage -= 5;
			}
			else
			{
				coefficientPercentage = -100;
			}
			Debug.Log("coefficientPercentage -> " + coefficientPercentage);
		}
	}

	/// <summary>
	/// Polls the device, then fills _input, which must not be null once dinput exists.
	/// </summary>
	public void GetInputValue(ref InputValue _input)
	{
		if (dinput != null)
		{
			dinput.GetInput();
			_input.steering = dinput.GetSteer(1f);
			_input.accelerator = dinput.GetBrake();
			_input.brake = dinput.GetThrottle();
			_input.paddleLeft = dinput.Button0(dinput.currentDeviceID);
			_input.paddleRight = dinput.Button1(dinput.currentDeviceID);
			_input.pit = dinput.Button2(dinput.currentDeviceID);
			_input.water = dinput.Button3(dinput.currentDeviceID);
			_input.scroll = dinput.Button4(dinput.currentDeviceID);
			_input.flash = dinput.Button9(dinput.currentDeviceID);
			_input.sp = dinput.Button12(dinput.currentDeviceID);
			_input.wiper = dinput.Button5(dinput.currentDeviceID);
			_input.radio = dinput.Button8(dinput.currentDeviceID);
			_input.l3 = dinput.Button10(dinput.currentDeviceID);
			_input.r3 = dinput.Button11(dinput.currentDeviceID);
			_input.spUp = dinput.Button6(dinput.currentDeviceID);
			_input.spDown = dinput.Button7(dinput.currentDeviceID);
			// Reapplies the spring on every call, so option changes take effect on the next poll.
			dinput.PlaySpringForce(offsetPercentage, saturationPercentage, coefficientPercentage);
			processAction(_input.sp, "ChangeOption");
			// spUp lowers the selected option and spDown raises it.
			processAction(_input.spUp, "DecreaseOption");
			processAction(_input.spDown, "IncreaseOption");
		}
	}
}
