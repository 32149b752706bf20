/*
 * Points this object from the car toward the first child of the path's transform. The renderer
 * shows only while the car is not inside the path and a path exists.
 */
using UnityEngine;

public class aimAtPathStart : MonoBehaviour
{
	public playerFollowPath carpath;
	public Transform car;
	public MeshRenderer mr;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(mr == null)
		{
			return;
		}
		if(carpath == null  || car == null) 
		{
			mr.enabled = false;
			return;
		}
		mr.enabled = !carpath.isInsidePath && carpath.path != null;
		if(mr.enabled)
		{
			var start = carpath.path.transform.GetChild(0);
			transform.position = car.position;
			transform.forward = (start.position - transform.position);
		}
	}
}
