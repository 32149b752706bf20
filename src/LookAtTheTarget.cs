using UnityEngine;

/// <summary>
/// Turns the object (a camera, the cone arrow) towards its target every frame: at once when
/// moveSpeed is 0, otherwise eased at moveSpeed.
/// </summary>
public class LookAtTheTarget : MonoBehaviour
{
	public Transform target;

	public float moveSpeed = 0f;

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 dir = target.position - transform.position;
		if (dir == Vector3.zero)
		{
			return;
		}
		Quaternion look = Quaternion.LookRotation(dir);
		transform.rotation = moveSpeed > 0f ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime * moveSpeed) : look;
	}
}
