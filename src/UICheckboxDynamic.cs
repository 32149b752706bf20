/*
 * Checkbox whose state can persist as a "true" or "false" string in PlayerPrefsWrapper under
 * checkKey. OnEnable and Start load the state. updateCheckbox shows or hides the checkmark and
 * sends functionName with the flag to target. OnClick and SetValue change the state and store it.
 */
using UnityEngine;

public class UICheckboxDynamic : MonoBehaviour
{
	public UITextureDynamic		checkmark;
	public string 				checkKey;   
    public bool                 isChecked;
    public GameObject 			target;
    public string 				functionName;
	public string defaultValue = "false";
	
	void OnEnable()
	{
		if(!string.IsNullOrEmpty(checkKey))
		{
			string val = PlayerPrefsWrapper.GetString(checkKey, defaultValue);
			// A stored "true" or "false" sets the flag. With no stored value, only a "true"
			// default turns it on; otherwise isChecked keeps its inspector value.
			if(val == "true") isChecked = true;
			else if(val == "false" && PlayerPrefsWrapper.GetString(checkKey, "") == "false") isChecked = false;
		}
		else
		{
			// Without a key nothing is stored, so defaultValue alone decides the state.
			isChecked = defaultValue == "true";
		}
		updateCheckbox(isChecked);
	}
	
	void Start()
	{
		if(!string.IsNullOrEmpty(checkKey))
		{
			// Start can only turn the flag on. A stored "false" keeps the value set in OnEnable.
			string val = PlayerPrefsWrapper.GetString(checkKey, defaultValue);
			if(val == "true") isChecked = true;
		}
		else
		{
			isChecked = defaultValue == "true";
		}
        updateCheckbox(isChecked);		
	}
	
	public void updateCheckbox(bool flag)
	{	
		// The checkmark is toggled only while its parent object is active.
		if(checkmark != null && checkmark.transform.parent.gameObject.active)
		{
			checkmark.gameObject.SetActiveRecursively(flag);
		}
		
		// Sent on every update, including the loads in OnEnable and Start. DontRequireReceiver
		// lets a target without that method ignore it.
		target.SendMessage(functionName, flag,SendMessageOptions.DontRequireReceiver);
	}

    void OnClick()
    {
        isChecked = !isChecked;
        updateCheckbox(isChecked);
        // Stored in lowercase, the form the loaders compare against.
        PlayerPrefsWrapper.SetString(checkKey, isChecked.ToString().ToLower());
    }

    public void SetValue(bool val)
    {
        isChecked = val;
        updateCheckbox(isChecked);
        // SetValue writes the value only when a key is set.
        if (!string.IsNullOrEmpty(checkKey))
        {
            PlayerPrefsWrapper.SetString(checkKey, isChecked.ToString().ToLower());
        }
    }

}
