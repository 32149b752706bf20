/*
 * A garage button that asks cameraObj to show the effect purchase GUI, and does nothing while
 * DirectorGarage.instance exists; it also shows the remaining effect count.
 */
using UnityEngine;

public class BuyEffect : MonoBehaviour {
	public GameObject cameraObj;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
		if (DirectorGarage.instance != null)
		return;
		
		Debug.Log("Show Buy nos gui");
		
		if(cameraObj)
		{
			cameraObj.SendMessage("ShowBuyEffectGUI");
		}
	}
	
	

	public void SetEffect(string effect) {
		
	}
	
	public void UpdateLabel() {
		int sum = PlayerPrefsWrapper.GetInt("EFFECT");
		int consumed = PlayerPrefsWrapper.GetInt("ConsumedEffect");
		// Remaining is bought minus consumed, floored at zero: 3 bought and 5 consumed shows 0.
		int remaining = sum - consumed;
		if(remaining < 0)
			remaining = 0;
		GameObject obj = GameObject.Find("EffectCount");
		if (obj != null) {
			obj.GetComponent<UILabel>().text = remaining.ToString();
		}
		
	}
}
