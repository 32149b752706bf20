using UnityEngine;

/// <summary>
/// Just makes sure no raycast gets to the ground plane
/// </summary>
public class CaptureInput : MonoBehaviour
{
	/// <summary>
	/// Carries no behaviour; CameraRotate checks for this component so taps on it are not treated
	/// as a scene tap.
	/// </summary>
	void Start ()
	{
	
	}
}
