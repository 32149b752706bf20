/*
 * Stays alive across scene loads; OnClick opens ConfigFile.GooglePlayUrl.
 */
using UnityEngine;
using System.Xml.Serialization;

public class UpdateGame : MonoBehaviour {

	void Start () {
	
		DontDestroyOnLoad (gameObject);
	}

	void OnClick(){

			Application.OpenURL(ConfigFile.GooglePlayUrl);
	}
}
