using UnityEngine;

// A simple script used to destroy a game object after a certain amount of time.  Basically this is used to automatically kill the sound generator after the sound has played.
[AddComponentMenu("Visualizer Studio/Utility/Kill Timer")]
public class KillTimer : MonoBehaviour {

	float killTimer;
	public float killDelay = 10.0f;

	// Use this for initialization
	void Start () {
		killTimer = killDelay;
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown uses scaled time, so nothing is destroyed while timeScale is 0. A delay of
		// zero or less destroys the object on the first Update.
		killTimer -= Time.deltaTime;
		if(killTimer <= 0)
		{
			GameObject.Destroy(gameObject);
		}	
	}
}
