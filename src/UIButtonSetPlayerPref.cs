/*
 * On click, when the component is enabled, stores val under key through PlayerPrefsWrapper and
 * logs the pair.
 */
using UnityEngine;

public class UIButtonSetPlayerPref : MonoBehaviour {

	public string key;
	public string val;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
		if (!enabled) {
			return;
		}
		PlayerPrefsWrapper.SetString (key, val);

		Debug.Log( "UIButtonSetPlayerPref : key is "+key+" -- val is   " + val );
	}
}
