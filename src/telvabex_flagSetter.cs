/*
 * When a flag is selected, stores its fileName under driver_flag_texture and logs it.
 */
using UnityEngine;
public class telvabex_flagSetter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnSelectItem (GameObject flag) {
		
		flagInformation component = flag.GetComponent<flagInformation> ();

		if (component) {
			PlayerPrefsWrapper.SetString ("driver_flag_texture", component.fileName);
			Debug.Log("you select flag " + component.fileName);
		}
	}
}
