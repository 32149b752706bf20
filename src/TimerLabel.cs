/*
 * Shows a label for onScreenTime seconds after each change of text, then hides it and clears the
 * text; setting the same text again does not restart the countdown.
 */
using UnityEngine;


public class TimerLabel : MonoBehaviour {
	
	public float onScreenTime = 2;
	public UILabel label;
	
	
	void Start(){
		if(label==null)
			label = GetComponent<UILabel>();
	}
	

	public void Set(string value){
		if (label.text== value) return;
		label.text = value;
		elapsedTime = onScreenTime;
		gameObject.SetActive(true);
	}

	float elapsedTime;
	// Update is called once per frame
	void Update () {
		
		elapsedTime -= Time.deltaTime;
		if (elapsedTime <= 0) {
			gameObject.SetActive(false);
			label.text = string.Empty;
		}
	}
}
