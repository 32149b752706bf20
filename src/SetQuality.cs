/*
 * At Start, switches between two object sets: if the device quality is above the threshold, the HD
 * objects turn on and the SD objects turn off, and otherwise the reverse. Null slots are skipped.
 */
using UnityEngine;

public class SetQuality : MonoBehaviour {

	public GameObject[] hdObjects;
	public GameObject[] sdObjects;
	public int quality = 50;
	
	void Start () {
		setQuality();
	}
	
	private void setQuality()
	{ 
		// The comparison is strict, so a device quality of exactly 50 with the default threshold
		// gets the SD set.
		if (QualityManager.DeviceQuality > quality)
		{
			for (int i =0; i < hdObjects.Length; i++)
			{
				if (hdObjects[i] == null) 
					continue;
				hdObjects[i].SetActive(true);
			}

			for (int i = 0; i < sdObjects.Length; i++)
			{
				if (sdObjects[i] == null) 
					continue;
				sdObjects[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < hdObjects.Length; i++)
			{
				if (hdObjects[i] == null) 
					continue;
				hdObjects[i].SetActive(false);
			}
			
			for (int i = 0; i < sdObjects.Length; i++)
			{
				if (sdObjects[i] == null) 
					continue;
				sdObjects[i].SetActive(true);
			}
		}
	}
}
