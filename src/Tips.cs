/*
 * Each time this object is enabled, shows exactly one tip label, advancing through the list across
 * sessions via the "currentTip" PlayerPrefs value. The first run reads -1 and shows tip 0. With 3
 * tips, a stored 2 wraps round to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tips : MonoBehaviour {

	public List<UILabel> tips;
	
	void OnEnable () {
		
		int currentTip = PlayerPrefs.GetInt("currentTip", -1);
		currentTip ++;
		if(currentTip >= tips.Count)
			currentTip = 0;
		
		PlayerPrefs.SetInt("currentTip", currentTip);
		

		for(int n = 0; n < tips.Count; n++)
		{
			
			if(n == currentTip)
			{
				tips[n].enabled = true;
			}
			else
			{
				tips[n].enabled = false;
			}
		}
	}
}
