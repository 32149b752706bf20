/*
 * Loads a single target scene behind a shutter for the multiplayer flow. Static loadLevel reuses
 * or creates one persistent object, restarts its 20 s timer and shows the shutter when the target
 * changes. Update waits for the shutter, then runs doLoadLevel once. doLoadLevel loads EmptyScene
 * and then the target, sets levelLoaded, notifies NetworkLobby and plays the shutter back. If 20 s
 * pass while the object is active, it shows a time-limit notice and calls loadLevel with
 * NetworkChecker.sceneToLoad.
 */
using System.Collections;
using UnityEngine;

public class ProgressLoadingMultiLevel : MonoBehaviour
{
	private bool enableUpdate = true;
	private string levelToLoad = string.Empty;

	private ShutterClass shutterObject;
	
	static ProgressLoadingMultiLevel()
	{
	}


	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	static GameObject progressBar;
	private bool shutterAlreadyApplied = false;
	private GameObject shutterGO;		
	private void ShowHide(bool val)
	{
		enableUpdate = val;
		gameObject.SetActiveRecursively(val);
		if (val)
		{
			shutterObject = FindObjectOfType(typeof (ShutterClass)) as ShutterClass;
			shutterAlreadyApplied = shutterObject != null;
			if (!shutterAlreadyApplied)
			{
				shutterGO = Resources.Load("prefs/UI Root (2D) (Shutter2)",
					typeof (GameObject)) as GameObject;
				shutterGO = Instantiate(shutterGO) as GameObject;
				shutterGO.name = "Shutter Object";
				shutterObject = shutterGO.GetComponentInChildren<ShutterClass>();
				shutterObject.back_Anim = true;
				DontDestroyOnLoad(shutterGO);
				GuiManager.DestroyLastProgress();
			}
		}
		else
		{
			if (!shutterAlreadyApplied)
			{
				ShutterClass tempShutterObject = shutterObject;

				if (tempShutterObject == null)
				{
					shutterGO = Resources.Load("prefs/UI Root (2D) (Shutter2)",
						typeof (GameObject)) as GameObject;
					shutterGO = Instantiate(shutterGO) as GameObject;
					shutterGO.name = "Shutter Object";
					tempShutterObject = shutterGO.GetComponentInChildren<ShutterClass>();
					DontDestroyOnLoad(shutterGO);
					GuiManager.DestroyLastProgress();
				}
				tempShutterObject.back_Anim = false;
				tempShutterObject.backAnim();
			}
			shutterAlreadyApplied = false;
		}
	}
	private float startingTime;


	void Update()
	{
		// loadLevel resets startingTime, so this fires at most once every 20 s while the object
		// stays active. It runs even when enableUpdate is false.
		if (Time.time - startingTime > 20.0f) //20 seconds
		{
			GuiManager.ShowTimeLimitExceeded();
			loadLevel(NetworkChecker.sceneToLoad);
		}
		if (!enableUpdate)
		{
			return;
		}
		if (shutterObject.animFinished || shutterAlreadyApplied)
		{
			StartCoroutine("doLoadLevel");
			enableUpdate = false;
		}
	}
	public static bool levelLoaded = false;

	public static void loadLevel(string levelName)
	{
		levelLoaded = false;

		if (progressBar == null)
		{
			GameObject progressBarObject = Resources.Load(
				"prefs/progressBarMeshedMulti", typeof (GameObject)) as GameObject;
			progressBar = Instantiate(progressBarObject) as GameObject;
		}
		
		ProgressLoadingMultiLevel progressCom = progressBar.GetComponent<ProgressLoadingMultiLevel>();
		progressCom.startingTime = Time.time;
		// If the target was "EmptyScene", only the update is re-armed. The same target does
		// nothing. OnDisable nulls the target, so after a hide, asking again for the same scene
		// (e.g. "Race" versus null) shows the shutter anew.
		if (progressCom.levelToLoad == "EmptyScene")
		{
			progressCom.levelToLoad = levelName;
			progressCom.enableUpdate = true;
		}
		else if (progressCom.levelToLoad != levelName)
		{
			progressCom.levelToLoad = levelName;
			progressCom.ShowHide(true);
		}
	}
	
	IEnumerator doLoadLevel()
	{
		// When the target is "EmptyScene", nothing loads and ShowHide(false) never runs, so the
		// object stays active and waits for the next loadLevel.
		if (levelToLoad != "EmptyScene")
		{
			Application.LoadLevel("EmptyScene");
			yield return new WaitForEndOfFrame();
		}
		if (levelToLoad != "EmptyScene")
		{
			Application.LoadLevel( levelToLoad );
			levelLoaded = true;
			NetworkLobby.Instance.OnLevelLoaded();
			ShowHide( false );
		}
	}

	void OnDestroy()
	{
		// Destroys the shutter this object spawned so it does not outlive the loader.
		if (shutterGO)
		{
			DestroyImmediate(shutterGO, true);
		}
		if (progressBar == this.gameObject)
		{
			progressBar = null;
		}
	}
	
	void OnDisable()
	{
		levelToLoad = null;
	}
	
	/// <summary>
	/// Destroys the shared object. Its OnDestroy then clears the static, so the next loadLevel
	/// creates a fresh one.
	/// </summary>
	public static void DoDestroy()
	{
		if (progressBar)
		{
			DestroyImmediate(progressBar, true );
		}
	}
}
