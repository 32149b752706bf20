using UnityEngine;

/// <summary>
/// Like NGUI's UIButtonMessage, but a click sends functionName to target (this object when none)
/// with parameter as its argument, e.g. LoadFriend with the friend's id.
/// </summary>
public class UIButtonMessageParam : MonoBehaviour
{
	public GameObject target;

	public string functionName;

	public string parameter;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
		{
			return;
		}
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
	}
}
