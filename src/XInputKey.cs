using UnityEngine;

/// <summary>
/// One key cell of the XKeyboard screen: shows the key bound to its action, and a click asks the
/// keyboard to capture a new key for it.
/// </summary>
public class XInputKey : MonoBehaviour
{
	/// <summary>Action name as listed in XInput's mapping.</summary>
	public string action;

	public UILabel label;

	void Awake()
	{
		if (label == null)
			label = GetComponentInChildren<UILabel>();
	}

	/// <summary>Shows the key now bound to the action.</summary>
	public void Set()
	{
		if (label == null)
			label = GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = XInput.instance.GetKeyFor(action).ToString();
	}

	void OnClick()
	{
		if (XKeyboard.instance != null)
			XKeyboard.instance.GetKeyForAction(action);
	}
}
