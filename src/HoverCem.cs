using UnityEngine;

/// <summary>
/// The drone camera: when enabled it takes off from startPosition (the race camera) and hovers
/// behind and above targetCar, following it smoothly; disabled, it lands back and switches off.
/// </summary>
public class HoverCem : MonoBehaviour
{
	public Transform targetCar;

	public Transform startPosition;

	public Vector3 hoverOffset = new Vector3(0f, 6f, -10f);

	public float damping = 2f;

	private bool droneOn;

	public void EnableDrone()
	{
		if (startPosition != null)
		{
			transform.position = startPosition.position;
			transform.rotation = startPosition.rotation;
		}
		droneOn = true;
		SetCamera(true);
	}

	public void DisableDrone()
	{
		droneOn = false;
		if (startPosition != null)
		{
			transform.position = startPosition.position;
		}
		SetCamera(false);
	}

	private void SetCamera(bool on)
	{
		Camera cam = GetComponentInChildren<Camera>();
		if (cam != null)
		{
			cam.enabled = on;
		}
	}

	void LateUpdate()
	{
		if (!droneOn || targetCar == null)
		{
			return;
		}
		// The offset turns with the car's heading only, so the drone stays level.
		Quaternion yaw = Quaternion.Euler(0f, targetCar.eulerAngles.y, 0f);
		Vector3 wanted = targetCar.position + yaw * hoverOffset;
		transform.position = Vector3.Lerp(transform.position, wanted, Time.deltaTime * damping);
		transform.LookAt(targetCar);
	}
}
