/*
 * Issues speed fines to cars that a trigger reports through CheckCarSpeed. A car's planar speed is
 * multiplied by 3.6 and compared with speed. On a fine, it is recorded on the car's CarSpeedFines
 * component, the flash light turns on, and, if takePhoto is set, a screenshot coroutine captures
 * the screen into view. Update switches the light off once it has been on for more than 0.1
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeedCamera : MonoBehaviour
{
	public float speed;
	public Light light;
	public Camera camera;

	private float onTime;
	
	public bool takePhoto;
	
	public List<Texture2D> view;

	// Use this for initialization
	void Start()
	{
		light.enabled = false;
		view = new List<Texture2D>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (light.enabled)
		{
			onTime += Time.deltaTime;

			if (onTime > 0.1f)
			{
				light.enabled = false;
			}
		}
	}
	
	System.Collections.IEnumerator TakeTemporaryScreenshot()
	{
		float temp = Time.time;
		// Waiting for the end of the frame lets ReadPixels copy the finished frame. The photo
		// camera is switched off again only after the capture.
		yield return new WaitForEndOfFrame();
		var view = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		view.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		view.Apply();

	    float length = Time.time - temp;
	    Debug.Log("Taking screenshot took " + length.ToString("0.000") + " seconds");
        
        this.view.Add(view);
		camera.enabled = false;
	}

	void CheckCarSpeed(GameObject obj)
	{
		CarSpeedFines fines = obj.GetComponent<CarSpeedFines>();
		
		if (fines == null || !fines.enabled)
		{
			return;
		}

		// A car is judged at most once every 0.2 s. A lastFineTime of 0 means it has never been
		// checked.
		if (fines.lastFineTime != 0 && Time.time < (fines.lastFineTime + .2f))
		{
		    return;
		}

		fines.lastFineTime = Time.time;
		
		// Only the forward and right components of velocity count, so vertical speed is ignored.
		// Local components of 3 and 4 give 5, and 5 × 3.6 = 18.
		Vector2 localV = new Vector2(Vector3.Dot(obj.rigidbody.velocity, obj.transform.forward), Vector3.Dot(obj.rigidbody.velocity, obj.transform.right));
		float v = localV.magnitude;
		float mph = (v * 3.6f);

		if (mph > speed)
		{

			CarSpeedFines.SpeedFine fine = new CarSpeedFines.SpeedFine();
			fine.speed = mph;
			fines.fines.Add(fine);
			
			light.enabled = true;
			onTime = 0;

		    if (takePhoto)
		    {
			    camera.enabled = true;
			    StartCoroutine(TakeTemporaryScreenshot());
		    }
		}
	}
}
