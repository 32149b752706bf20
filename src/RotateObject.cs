using UnityEngine;
public class RotateObject : MonoBehaviour {
	public float speed = 0.01f;
	public Vector3 axes = Vector3.up;
	Vector3 temp;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// speed is in degrees per second around axes, which is a local axis by default.
		transform.Rotate(axes,speed * Time.deltaTime);
	}
}
