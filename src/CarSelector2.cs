/*
 * Shows the saved car model in a garage. Start reads the "car_body_model" preference, falls back
 * to the first prefab when that value is empty or matches no prefab, and spawns a copy at this
 * object's pose under the "cars" object. Change moves to the next prefab in the array, wrapping to
 * the first, at most once per second, then replaces the shown car and saves the choice. Both paths
 * disable the MonoBehaviours on the spawned car's root, add a ForwardOnMouseDown aimed at this
 * object, and hide children named fire, Racer or Footballracer. Both lookup helpers match on the
 * current_body_model field, not on their argument, so the field must hold the wanted name first.
 */
using UnityEngine;

public class CarSelector2 : MonoBehaviour {
	
	public GameObject[] carPrefabs;

	string current_body_model;
	
	public GameObject car;

	/// <summary>
	/// Time of the last accepted Change. Because it starts at 0, calls made while Time.time is
	/// under 1 are refused.
	/// </summary>
	float lastSwitchTime = 0;
	void Start ()
	{		
		current_body_model=PlayerPrefsWrapper.GetString("car_body_model");
		// An empty value is treated as nothing saved, so the first prefab becomes the default and
		// is stored.
		if(current_body_model == string.Empty)
		{
			PlayerPrefsWrapper.SetString("car_body_model",carPrefabs[0].name);
			current_body_model=carPrefabs[0].name;	
		}
		Destroy(car);
	    GameObject carPrefab=getBodyModel(current_body_model);
		// A saved name that matches no prefab also falls back to the first prefab and overwrites
		// the stored value.
		if(!carPrefab)
		{
			PlayerPrefsWrapper.SetString("car_body_model",carPrefabs[0].name);
			current_body_model=carPrefabs[0].name;
			carPrefab=getBodyModel(current_body_model);
		}
		
		
		car=(GameObject) Instantiate(carPrefab,transform.position,transform.rotation);
		
		GameObject garageCars= GameObject.Find("cars");
		if(garageCars != null)
			car.transform.parent = garageCars.transform;
		
		
		Transform coneTransform=car.transform.FindChild("cone");
		if(coneTransform!=null){
			coneTransform.gameObject.layer=LayerMask.NameToLayer("miniMap");
		}

		// Saves the name again so the stored value matches the car actually shown.
		PlayerPrefsWrapper.SetString("car_body_model",current_body_model);
		
		//disable all mono behaviours on garage car to stop it's behaviours
		//(cars functions,controlling with keys...etc)
		MonoBehaviour[] carFunctions = car.GetComponents<MonoBehaviour>();
		foreach(MonoBehaviour monoBehaviour in carFunctions)
		{
			monoBehaviour.enabled = false;
		}

			// The component is added after the disabling loop, so it stays enabled; its to array
			// holds only this selector object.
			ForwardOnMouseDown mouseDown=car.AddComponent<ForwardOnMouseDown>();
			mouseDown.to = new GameObject[1];
			mouseDown.to[0] = this.gameObject;
		
		// Only direct children are checked. A matching child is deactivated together with all its
		// descendants.
		foreach(Transform item in car.transform){
			if(item.gameObject.name == "fire" || 
			   item.gameObject.name == "Racer" || 
			   item.gameObject.name == "Footballracer"){
				item.gameObject.SetActiveRecursively(false);
			}
		}
	}

	void Update()
	{
	}
	void Change()
	{
		// Throttle: after an accepted switch at 5.0 s, any call before 6.0 s only prints a message
		// and keeps the current car.
		if(Time.time-lastSwitchTime<1)
		{
			print(" not now ");
			return;
		}
		lastSwitchTime =Time.time;
		// Picks the next prefab. From the last index it wraps to 0, and an unmatched name also
		// gives index 0.
		current_body_model=getBodyModelNextTo(current_body_model);
		
		Destroy(car);
		GameObject carPrefab=getBodyModel(current_body_model);
				  
		car=(GameObject) Instantiate(carPrefab,transform.position,transform.rotation);
		
		GameObject garageCars= GameObject.Find("cars");
		if(garageCars != null)	
			car.transform.parent = garageCars.transform;
		
		Transform coneTransform=car.transform.FindChild("cone");
		if(coneTransform!=null){
			coneTransform.gameObject.layer=LayerMask.NameToLayer("miniMap");
		}
		
		PlayerPrefsWrapper.SetString("car_body_model",current_body_model);
		
		//disable all mono behaviours on garage car to stop it's behaviours
		//(cars functions,controlling with keys...etc)
		MonoBehaviour[] carFunctions = car.GetComponents<MonoBehaviour>();
		foreach(MonoBehaviour monoBehaviour in carFunctions)
		{
			monoBehaviour.enabled = false;
		}
		
			ForwardOnMouseDown mouseDown=car.AddComponent<ForwardOnMouseDown>();
			mouseDown.to = new GameObject[1];
			mouseDown.to[0] = this.gameObject;
		
		foreach(Transform item in car.transform){
			if(item.gameObject.name == "fire" || 
			   item.gameObject.name == "Racer" || 
			   item.gameObject.name == "Footballracer"){
				item.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	/// <summary>
	/// Linear search comparing prefab names with current_body_model; the name parameter is not
	/// read. Returns null when nothing matches.
	/// </summary>
	GameObject getBodyModel(string name)
	{
		for (int i = 0; i < carPrefabs.Length; i++) {
			if(carPrefabs[i].name == current_body_model){
				return carPrefabs[i];
			}
		}
		return null;
	}
	/// <summary>
	/// With prefabs A, B, C: current B gives C; current C gives A because index stays 0; an
	/// unmatched name also gives A.
	/// </summary>
	string getBodyModelNextTo(string name)
	{
		int index=0;
		for (int i = 0; i < carPrefabs.Length; i++) {
			if(carPrefabs[i].name == current_body_model){
				if(i<carPrefabs.Length-1)
					index =i+1;
				break;
			}
		}
		return carPrefabs[index].name;
	}
	
	
	void OnGameObjectMouseDown(){
	}
	
	public void SelectKnightRiderCar(string carName)
	{
	}
	
	
	
}
