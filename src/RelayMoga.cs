using UnityEngine;

/// <summary>
/// State of a Moga game controller as RelayGUIInput reads it: sticks -1..1 and the buttons used.
/// The controller is only found on Android through its Java service; elsewhere mogaFound stays
/// false and the state stays idle. In pro mode (isPro) the camera button is not used.
/// </summary>
public class RelayMoga : MonoBehaviour
{
	public static RelayMoga instance;

	public bool mogaFound;

	public bool connected;

	public bool isPro;

	public float leftStickX;

	public float rightStickX;

	public bool pressedRight;

	public bool pressedL1;

	public bool pressedL2;

	public bool pressedR2;

	void Awake()
	{
		instance = this;
		mogaFound = false;
		connected = false;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
