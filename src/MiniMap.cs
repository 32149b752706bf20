/*
 * Makes this object track a target in LateUpdate, after the target's own movement that frame.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour {

	public enum MiniMapAlighn
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public GameObject target;
	public GameObject [] others;
	public bool followTargetPosition = false;
	public bool followTargetRotation = false;
	
	private Vector3 pos;
	private Vector2 offset;
	
	void Start()
    {
	}
 
	void LateUpdate()
    {
		if(!target)
            return;
		// Update position
		
		if (followTargetPosition)
        {
			pos.x = target.transform.position.x;
			// Placed 50 units above the target on the world y axis.
			pos.y = target.transform.position.y + 50.0f;
			pos.z = target.transform.position.z;
			transform.position = pos;
		}
		
		
		// update direction
		Vector3 dir;
		Quaternion tmp;
		if (followTargetRotation)
        {
			dir = target.transform.forward;
			dir.y = 0f;
			tmp = Quaternion.identity;
			// Faces straight down with its top pointed along the target's horizontal forward, so
			// the view turns with the target.
			tmp.SetLookRotation(Vector3.down, dir);
			transform.localRotation = tmp;
		}
	}
}
