/*
 * Loads a list of car names from an asset bundle, then loads the bundle for each named car. It
 * shows one car as an instantiated copy at this object's position and moves to the next car on
 * each click. loadCars runs as a coroutine from Start and fills body_models_names, body_models and
 * loaded in step, and OnMouseDown and the lookup helpers rely on those arrays being filled. The
 * chosen name is kept under the car_body_model preference so it persists between sessions.
 * OnDestroy unloads every bundle kept in loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarSelector : MonoBehaviour 
{
	/// <summary>
	/// Prefabs from each car bundle, in the same order and with the same indices as
	/// body_models_names.
	/// </summary>
	public GameObject[] body_models;
	public string[] body_models_names;
	string current_body_model;
	
	/// <summary>
	/// The currently shown copy, which is destroyed and replaced on every model change.
	/// </summary>
	public GameObject car;
	
	public UILabel loadingLabel ;
	
	void Start()
	{
		// Created before the coroutine starts, so OnDestroy's null check tells whether Start has
		// run.
		loaded = new List<WWW>();
		StartCoroutine(loadCars());
	}
	
	string extension;
	List<WWW> loaded;
	
	IEnumerator loadCars()
	{
		// first list all cars
		
		loadingLabel.text = "start Loading Cars";
		
		// Android has its own bundle extension.
		extension = "assetBundle";
		if (Application.platform == RuntimePlatform.Android)
			extension = "assetBundle_android";
		string base_path = Application.streamingAssetsPath+"/";
		
		if(Application.platform != RuntimePlatform.OSXWebPlayer &&
			Application.platform != RuntimePlatform.WindowsWebPlayer &&
			!base_path.Contains("://") )
		{
			base_path = "file://"+base_path;
		}
		loadingLabel.text = "befor get files of cars "+base_path;
		WWW item = RequestManager.Get(base_path
					+"cars/allCars."+extension);
		// Yields the request each frame, so the coroutine resumes only after the download
		// finishes.
		while(!item.isDone)
		{
			yield return item;
		}
		
		GameObject allCars = (GameObject)item.assetBundle.mainAsset;
		
		if(allCars== null)
		{
			loadingLabel.text = "all cars is null";
			yield break;
		}
		
		// The bundle's main asset carries a CarBodyModels component whose cars array names each
		// car bundle, relative to base_path.
		body_models_names = allCars.GetComponent<CarBodyModels>().cars;
		
		loadingLabel.text = "after get files of cars";
		// check that actually cars were found
		if(body_models_names.Length == 0)
		{
			loadingLabel.text = "no cars found";
		}else{
			loadingLabel.text = body_models_names.Length+" files found";
			
			body_models = new GameObject[body_models_names.Length];
			float start_time = Time.realtimeSinceStartup;
			
			for(int i=0;i<body_models_names.Length;++i)
			{
				// Bundles are fetched one at a time in list order, e.g. names {a,b} give
				// base_path+a.assetBundle and then base_path+b.assetBundle on platforms other than
				// Android.
				string imageLocation = base_path+body_models_names[i]+"."+ extension;
				loadingLabel.text = "loading "+imageLocation;
				item = RequestManager.Get(imageLocation);
				while(!item.isDone)
				{
					yield return item;
				}
				
				body_models[i] = (GameObject)item.assetBundle.mainAsset;
				
				// add to loaded so that unLoad can unload it on destroy
				loaded.Add(item);
			}
			// An empty stored value means no choice was saved yet, so the first car is chosen and
			// stored.
			current_body_model = PlayerPrefsWrapper.GetString("car_body_model");
			if ( current_body_model == string.Empty )
			{
				PlayerPrefsWrapper.SetString("car_body_model", body_models_names[0]);
				current_body_model = body_models_names[0];
			}

			Debug.Log("setting car body model " + current_body_model);
			// Removes whatever object car held before the loaded model replaces it.
			Destroy(car);
			
			GameObject carBodyModle = getBodyModel(current_body_model);
			
			// A stored name that is no longer in the list falls back to the first car.
			if(carBodyModle == null)
			{
				loadingLabel.text = "stored Car is null";
				current_body_model = body_models_names[0];
				carBodyModle = getBodyModel(current_body_model);
				car = (GameObject) Instantiate(carBodyModle, transform.position, transform.rotation);
			}else{
				car = (GameObject) Instantiate(carBodyModle, transform.position, transform.rotation);
			}
			
			// Every script on the shown copy is switched off so it sits inert as a preview.
			// ForwardOnMouseDown is added afterwards, stays enabled, and gets this selector's
			// object as its only target.
			MonoBehaviour[] scripts = car.GetComponents<MonoBehaviour>();
			foreach(MonoBehaviour script in scripts)
			{
				script.enabled = false;
			}
			// forward on mouse down
			ForwardOnMouseDown forward = car.AddComponent<ForwardOnMouseDown>();
			forward.to = new GameObject[1];
			forward.to[0] = gameObject;
			loadingLabel.text = "loading done";
		}
	}
	void OnMouseDown()
	{
		// Advances to the next name, wrapping back to the first, and needs loadCars to have filled
		// both arrays.
		current_body_model = getBodyModelNextTo(current_body_model);
		Destroy(car);
		
		GameObject carBodyModle = getBodyModel(current_body_model);
		car = (GameObject) Instantiate(carBodyModle, transform.position, transform.rotation);
		
		// save
		PlayerPrefsWrapper.SetString("car_body_model", current_body_model);
		
		MonoBehaviour[] scripts = car.GetComponents<MonoBehaviour>();
			foreach(MonoBehaviour script in scripts)
			{
				script.enabled = false;
			}
		
		// forward on mouse down
		ForwardOnMouseDown forward = car.AddComponent<ForwardOnMouseDown>();
		forward.to = new GameObject[1];
		forward.to[0] = gameObject;
	}
	
	void Update()
	{
	}
	
	void OnDestroy()
	{
		if(loaded != null)
		{
			UnLoad();
		}
	}
	
	GameObject getBodyModel(string name)
	{
		for(int i=0;i<body_models_names.Length;i++)
		{
			if(body_models_names[i] == current_body_model)
			{
				return body_models[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the entry after the current model, while the last entry or a name that is not found
	/// gives index 0. With three names, index 2 wraps to 0 and index 0 gives 1.
	/// </summary>
	string getBodyModelNextTo(string name){
		int j = 0;
		for(int i=0; i<body_models_names.Length; i++)
		{
			if(body_models_names[i] == current_body_model)
			{
				if(i<body_models_names.Length -1)
				{
					j = i+1;
				}
				break;
			}
		}
		return body_models_names[j];
	}
	
	/// <summary>
	/// Lets other objects trigger the same change as a click on this object.
	/// </summary>
	void OnGameObjectMouseDown()
	{
		OnMouseDown();
	}
	
	/// <summary>
	/// Unload(true) also releases the assets loaded from each bundle, so the prefabs in body_models
	/// are not usable afterwards.
	/// </summary>
	void UnLoad(){
		Debug.Log("OnDestroy is called ... loaded objects count is "+ loaded.Count);
		
		
		
		foreach(WWW pack in loaded)
		{
			pack.assetBundle.Unload(true);
		}
	}
}
