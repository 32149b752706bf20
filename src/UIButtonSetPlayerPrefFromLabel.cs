/*
 * On click, stores the label's current text under key through PlayerPrefsWrapper and logs it.
 */
using UnityEngine;

public class UIButtonSetPlayerPrefFromLabel : MonoBehaviour {
	public string key;
	public UILabel label;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
		PlayerPrefsWrapper.SetString (key, label.text);

		Debug.Log("UIButtonSetPlayerPref : key is "+key+" -- val is   " + label.text);
	}
}
