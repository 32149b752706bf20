/*
 * Deactivates its object when the running platform is in the list, checked at Start and on each
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideForPlatform : MonoBehaviour {

	public List<RuntimePlatform>  platforms;
	// Use this for initialization
	void Start () {
		Hide();
	}

	void OnEnable()
	{
		Hide();
	}

	void Hide()
	{
		if(platforms.Contains(Application.platform))
		{
			gameObject.SetActive(false);
		}
	}
}
