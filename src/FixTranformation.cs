/*
 * Each frame, when the matching flag is set, overwrites this object's world position and Euler
 * rotation with the stored values.
 */
using UnityEngine;

public class FixTranformation : MonoBehaviour {

	public Vector3 position;
	public Vector3 rotation;

	public bool fixPosition;
	public bool fixRotation;

	/// <summary>
	/// Reset runs when the component is added or reset in the editor, so it starts out holding the
	/// object's current pose with both locks on.
	/// </summary>
	void Reset()
	{
		position = transform.position;
		rotation = transform.eulerAngles;
		fixPosition = true;
		fixRotation = true;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (fixPosition) {
			transform.position = position;
		}
		if (fixRotation) {
			transform.eulerAngles = rotation;
		}
	}

	/// <summary>
	/// Calling Update again in LateUpdate reapplies the pose after every script's Update has run
	/// this frame.
	/// </summary>
	void LateUpdate()
	{
		Update();
	}
}
