using UnityEngine;

/// <summary>
/// Button with an empty click handler; clicking does nothing.
/// </summary>
public class Telvabex_createServerButton : MonoBehaviour {
	private GameObject serverScreen;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}
	void OnClick(){
		
	}
}
