using UnityEngine;

/// <summary>
/// Caps sparks at sparkLimit per burst; the count resets once more than one second passes after the
/// last spark.
/// </summary>
public class AllSpark : MonoBehaviour {

	public int sparkCount;
	public float lastSparkTime;
	public int sparkLimit = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		var timePassed = Time.time - lastSparkTime;
		if(timePassed > 1)
		{
			sparkCount = 0;
			// The time is reset to 0, so the reset condition keeps holding until RegisterSpark
			// sets a new time.
			lastSparkTime = 0;
		}
	}
	public bool IsReady()
	{
		if(sparkCount >= sparkLimit)
		{
			return false;
		}
		return true;
	}
	public void RegisterSpark()
	{
		lastSparkTime = Time.time;
		++sparkCount;
	}
}
