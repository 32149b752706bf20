/*
 * Each frame, shows or hides a child "Siren" transform to follow CarControl's sirenOn flag. The
 * child is found by name if none is assigned, and the siren starts off.
 */
using UnityEngine;

public class PoliceSiren : MonoBehaviour {
	private CarControl carControl;
	public Transform sirenObject;

	// Use this for initialization
	void Start ()
	{
		if (carControl == null)
		{
			carControl = GetComponent<CarControl>();
		}
		if(sirenObject == null)
		{
			sirenObject = utiles.findChildByName<Transform>(transform, "Siren", false);
		}
		carControl.sirenOn = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (carControl == null || sirenObject == null)
		{
			return;
		}
		
		if (carControl.sirenOn)
		{
			// Calls SetActive only when the state differs, not every frame.
			if(!sirenObject.gameObject.activeSelf)
			   sirenObject.gameObject.SetActive(true);
		}
		else
		{
			if(sirenObject.gameObject.activeSelf)
				sirenObject.gameObject.SetActive(false);
		}
	}
}
