/*
 * Moves its object upward while spinning and widening it, optionally parented under the camera
 * object named "Main Camera", and destroys the object once duration seconds have passed since
 * Start.
 */
using UnityEngine;

public class pickEffect : MonoBehaviour {
	
	private float startTime;
	public float rotateSpeed =1.0f;
	public float upSpeed = 1.0f;
	public float duration = 1.0f;
	public bool linkedToCamera = true;
	
	void Start () {
		startTime = Time.time;
		if(linkedToCamera)
		{
			GameObject camera = GameObject.Find("Main Camera");
			if(camera)
				transform.parent = camera.transform;
		}
	}
	
	void Update () {
		transform.Translate(new Vector3(0,upSpeed*Time.deltaTime,0));
		transform.RotateAround(transform.up, rotateSpeed*Time.deltaTime);
		transform.localScale += new Vector3(0.1f,0,0.1f);
		
		if(Time.time-startTime>duration)
		{
			Destroy(gameObject);
		}
	}
}
