/*
 * Activates its own game object on Start and only logs a message when clicked.
 */
using UnityEngine;

public class ShowEveryplay : MonoBehaviour {

	// Use this for initialization

	void Start () {
		Show();
	}


	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void OnClick()
	{
		Debug.Log ("OnEveryPlay");
	}
}
