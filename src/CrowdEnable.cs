/*
 * At start, enables crowd layers by MobileSettings.CrowdDensity: low always, medium from 0.5 and
 * hard from 0.9, so 0.7 shows low and medium.
 */
using UnityEngine;

public class CrowdEnable : MonoBehaviour 
{
	public GameObject
		low;
	
	public GameObject
		medium;
	
	public GameObject
		hard;
	

	// Use this for initialization
	void Start () 
	{
		if (MobileSettings.CrowdDensity >= 0.9f)
		{
			low.SetActive(true);
			
			medium.SetActive(true);
			
			hard.SetActive(true);
		}
		else if (MobileSettings.CrowdDensity >= 0.5f)
		{
			low.SetActive(true);
			
			medium.SetActive(true);
			
			hard.SetActive(false);
		}
		else
		{
			low.SetActive(true);
			
			medium.SetActive(false);
			
			hard.SetActive(false);
		}
	}
}
