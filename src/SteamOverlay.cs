/*
 * Component whose Start and OnClick handlers both have empty bodies.
 */
using UnityEngine;

public class SteamOverlay : MonoBehaviour {

	void Start () {

	}

	void OnClick()
	{
	}
}
