using UnityEngine;

/// <summary>
/// Like NGUI's UIButtonMessage, but a press sends functionName to target (this object when none)
/// with the pressed state as its argument: true on press, false on release, e.g. moveLeft while held.
/// </summary>
public class UIButtonMessagePress : MonoBehaviour
{
	public GameObject target;

	public string functionName;

	void OnPress(bool isPressed)
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, isPressed, SendMessageOptions.DontRequireReceiver);
	}
}
