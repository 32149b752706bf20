/*
 * Start resets the "ClubEvent" preference to "false". OnUserDataChanged runs Start again on three
 * scene components, then selects the garage car whose name matches the saved "car_body_model", or
 * logs an error if no car matches.
 */
using UnityEngine;

public class GarageOnProfileChanged : MonoBehaviour {

	// Use this for initialization
	void Start () {
       PlayerPrefsWrapper.SetString("ClubEvent", "false");
	}
	
	void OnEnable(){
	}
	
	void OnUserDataChanged(){
		telvabex_mainMenu_init awf = FindObjectOfType(typeof(telvabex_mainMenu_init)) as telvabex_mainMenu_init;
		awf.Start();
		
		DetectLanguageOnStart d = FindObjectOfType(typeof(DetectLanguageOnStart)) as DetectLanguageOnStart;
		d.Start();
		
		EnterNameChecker e = FindObjectOfType(typeof(EnterNameChecker)) as EnterNameChecker;
		e.Start();
		
		GameObject camera = GameObject.Find("_Inst_GarageScene");
		UIGridSelected ui = utiles.findChildByName<UIGridSelected>(camera,"camera",false);
		CarInformations[] cars = FindObjectsOfType(typeof(CarInformations)) as CarInformations[];
		string carModel = PlayerPrefsWrapper.GetString("car_body_model","no car");
		for(int i=0;i<cars.Length;i++){
			if(carModel == cars[i].GetCarName()){
				// The previous selection is told it was unselected before the match is forced in;
				// the first match ends the search.
				ui.Selected.SendMessage("OnUnSelectItem");
				ui.ForceSelected(cars[i].gameObject);
				return;
			}
		}
		Debug.LogError(" can not find car " + carModel);
	}
}
