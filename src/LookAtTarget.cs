using UnityEngine;

/// <summary>
/// Keeps the object (a laser) pointed at its target every frame; with no target it keeps its
/// rotation.
/// </summary>
public class LookAtTarget : MonoBehaviour
{
	public Transform target;

	void LateUpdate()
	{
		if (target != null)
		{
			transform.LookAt(target);
		}
	}
}
