using UnityEngine;

/// <summary>
/// Level of detail of a car by its distance to the camera: far away the name tag over it is hidden
/// and collisions throw fewer sparks.
/// </summary>
public class CarLOD : MonoBehaviour
{
	/// <summary>Name tag over another player's car.</summary>
	public UILabel playerName;

	public float lodDistance = 40f;

	public int nearSparks = 50;

	public int farSparks = 10;

	private bool far;

	/// <summary>Most sparks one collision may show.</summary>
	public int SparksLODCount
	{
		get { return far ? farSparks : nearSparks; }
	}

	void Update()
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		far = (cam.transform.position - transform.position).magnitude > lodDistance;
		if (playerName != null)
		{
			playerName.enabled = !far;
		}
	}
}
