/*
 * Loads the saved car model from an asset bundle in streaming assets and wires it into the scene.
 * Start reads "car_body_model" and, if it is not empty, starts loadCar. loadCar builds a
 * platform-specific file URL, waits for RequestManager's WWW download, spawns the bundle's main
 * asset at this object's pose, and hands the new car to CarMain, RacingSystem, RacingHUD and the
 * minimap camera when those objects exist.
 */
using UnityEngine;
using System.Collections;

public class SelectedCar : MonoBehaviour {
	
	public GameObject car;
	private string extension;
	private GameSession session;
	// Use this for initialization
	void Start () {
		session = GameSession.instance;
		
		string selected = PlayerPrefsWrapper.GetString("car_body_model");
		
		if (selected != string.Empty) {
			StartCoroutine(loadCar(selected));	
		}
	}
	
	
	IEnumerator loadCar(string selected){
	Debug.LogError("============================= is this used ???????????");	

		// Non-Android platforms read files with the assetBundle extension.
		extension = "assetBundle";

		if (Application.platform == RuntimePlatform.Android)
			extension = "assetBundle_android";


		string path = Application.streamingAssetsPath + "/";
		
		if( // A plain local path needs the file scheme; Android's path already carries one.
		   !path.Contains("://")){
			path = "file://" + path;
		}

		// For example, a saved name "carA" on Android gives ".../carA.assetBundle_android".
		string file = path + selected + "." + extension;

		WWW archive = RequestManager.Get(file);

		while(!archive.isDone)
			yield return archive;

		// A download error or a missing bundle ends the coroutine before the existing car is
		// destroyed, so the scene stays unchanged.
		if(!string.IsNullOrEmpty(archive.error) || archive.assetBundle == null)
			yield break;


		if(car != null)
		{
			Destroy(car);
		}
		GameObject carPrefab =(GameObject)archive.assetBundle.mainAsset;
		car=(GameObject) Instantiate(carPrefab,transform.position,transform.rotation);
		// unload the archive but keep loaded assets
		archive.assetBundle.Unload(false);
		
		GameObject MAIN= GameObject.Find("MAIN");
		if(MAIN){
			CarMain main=MAIN.GetComponent<CarMain>();
			if(main){
				// The new car replaces slot 0 of CarMain.Cars and is then selected, so Cars must
				// already have a first element.
				main.Cars[0] = car.GetComponent<CarControl>();
				main.SelectCar(car.GetComponent<CarControl>());
			}
		}
		
		GameObject racingSystem= GameObject.Find("racingSystem");
		if(racingSystem){
			RacingSystem rs=racingSystem.GetComponent<RacingSystem>();
			if(rs){
				rs.CarObject = car;
			}
		}
		GameObject racingHUD= GameObject.Find("racingHUD");
		if(racingHUD){
			RacingHUD rh=racingHUD.GetComponent<RacingHUD>();
			if(rh){
				rh.car = car;
			}
		}
		
		GameObject minimapCamera= GameObject.Find("miniMap/Camera");
		if(minimapCamera){
			MiniMap miniMap= minimapCamera.GetComponent<MiniMap>() as MiniMap;
			if(miniMap){
				miniMap.target = car;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}
