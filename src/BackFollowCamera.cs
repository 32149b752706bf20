using UnityEngine;

/// <summary>
/// Third-person camera of the walking character: the camera object sits at one of the places
/// around the target (0 behind, 1 high behind, 2 at the side), turned by angOffset, and looks at
/// the target.
/// </summary>
public class BackFollowCamera : MonoBehaviour
{
	public Transform target;

	/// <summary>The camera moved by this script; its rotation is the view the character walks by.</summary>
	public GameObject cameraObject;

	public Vector3 angOffset = Vector3.zero;

	public int cameraPlace = 0;

	public Vector3[] places = new Vector3[] { new Vector3(0f, 2f, -5f), new Vector3(0f, 5f, -7f), new Vector3(0f, 2f, -5f) };

	public float damping = 5f;

	void LateUpdate()
	{
		if (target == null || cameraObject == null || places == null || places.Length == 0)
		{
			return;
		}
		Vector3 place = places[Mathf.Clamp(cameraPlace, 0, places.Length - 1)];
		Quaternion turn = Quaternion.Euler(0f, target.eulerAngles.y, 0f) * Quaternion.Euler(angOffset);
		Transform cam = cameraObject.transform;
		cam.position = Vector3.Lerp(cam.position, target.position + turn * place, Time.deltaTime * damping);
		cam.LookAt(target);
	}
}
