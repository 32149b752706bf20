/*
 * Keeps a UILabel's text bound to a stored string preference: the text is loaded from key, or
 * defaultValue, on start and enable, and changes are saved back.
 */
using UnityEngine;

public class LabelPlayerPref : MonoBehaviour {
	public string key;
	public string defaultValue;
	
	UILabel label;
	string oldText;
	
	void Start () {
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
		
		string savedValue = PlayerPrefsWrapper.GetString(key,defaultValue);
		
		label.text = savedValue;
		oldText = label.text;
	}
	
	void OnEnable()
	{
		if(label == null)
		{
			label = GetComponent<UILabel>();
		}
		
		string savedValue = PlayerPrefsWrapper.GetString(key,defaultValue);
		
		label.text = savedValue;
		oldText = label.text;
	}
	
	void Update () {
		// Comparing with oldText saves once per change instead of every frame.
		if(label.text != oldText)
		{
			PlayerPrefsWrapper.SetString(key, label.text);
			oldText = label.text;
		}
	}
}
