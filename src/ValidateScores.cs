using UnityEngine;

public class ValidateScores : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// Records the application start before the first score upload.
		GameData.ApplicationStarted();
		GameData.Upload(null, null);
	}
}
