/*
 * Copies a selected car's CarInformations into a name label and three progress bars, using
 * coloredName instead of carName when coloredName is set.
 */
using UnityEngine;

public class CarInformationSetter : MonoBehaviour {
	public UILabel name;
	public progressBarGUI handling;
	public progressBarGUI topSpeed;
	public progressBarGUI acceleration;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Returns without changes if the object has no CarInformations. The three stats are assigned
	/// to progress without scaling.
	/// </summary>
	private void OnSelectItem(GameObject car)
	{
		CarInformations info = car.GetComponent<CarInformations>();
		if(info){
			if(string.IsNullOrEmpty(info.coloredName))
				name.text = info.carName;
			else
				name.text = info.coloredName;
			
			handling.progress = info.handling;
			topSpeed.progress = info.topSpeed;
			acceleration.progress = info.acceleration;
		}
	}
	
	
}
