/*
 * Turns off the objects of every quality range, then turns on only the set of the last range in
 * the list whose threshold is below the device quality. Empty slots in a range are skipped.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QualityRange {
	public GameObject[] Objects;
	public int Quality;
}

public class SetQuality2 : MonoBehaviour {

	public List<QualityRange> Ranges;
	
	void Start () {
		setQuality();
	}

	void enableObjects(QualityRange range)
	{
		for (int i = 0; i < range.Objects.Length; i++) 
		{
			if (range.Objects[i] == null) 
				continue;
			range.Objects[i].SetActive(true);
		}
	}

	void disableObjects(QualityRange range)
	{
		for (int i = 0; i < range.Objects.Length; i++) 
		{
			if (range.Objects[i] == null) 
				continue;
			range.Objects[i].SetActive(false);
		}
	}

	void disableAllExcept(QualityRange range)
	{
		for (int i = 0; i < Ranges.Count; i++) 
		{
			if (Ranges[i] == range)
				continue;
			disableObjects(Ranges[i]);
		}
	}

	public void setQuality()
	{	
		for (int i = 0; i < Ranges.Count; i++)
		{
			QualityRange range = Ranges[i];
			disableObjects(range);
		}

		// Scans from the end of the list. For example, with thresholds [0, 100, 150] and a quality
		// of 120, only index 1 is enabled. If no threshold is below the quality, every range stays
		// off.
		for (int i = Ranges.Count - 1; i >= 0 ; i--)
		{
			QualityRange range = Ranges[i];
			if (QualityManager.DeviceQuality > Ranges[i].Quality)
			{
				enableObjects(range);
				break;
			}
		}
	}
}
