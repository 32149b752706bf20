using UnityEngine;

/// <summary>
/// Rolls the race camera with the player car's drift: the more the car slides sideways, the more
/// the camera leans, up to maxRoll degrees.
/// </summary>
public class DriftCam : MonoBehaviour
{
	public float maxRoll = 8f;

	public float damping = 3f;

	private float roll;

	void LateUpdate()
	{
		GameSession session = GameSession.instance;
		if (session == null || session.PlayerCar == null || session.PlayerCar.rigidbody == null)
		{
			return;
		}
		Transform car = session.PlayerCar.transform;
		Vector3 v = session.PlayerCar.rigidbody.velocity;
		float slip = v.magnitude > 1f ? Vector3.Dot(v.normalized, car.right) : 0f;
		roll = Mathf.Lerp(roll, -slip * maxRoll, Time.deltaTime * damping);
		Vector3 e = transform.localEulerAngles;
		e.z = roll;
		transform.localEulerAngles = e;
	}
}
