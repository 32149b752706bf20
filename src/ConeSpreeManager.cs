/*
 * Shows a spree message on the label for kill counts 1, 2 and 3, and Update hides the label 3
 * seconds after the last message. Each message stamps lastTime; other counts change nothing.
 */
using UnityEngine;

public class ConeSpreeManager : MonoBehaviour {
	

	public UILabel coneSpreeLabel;
	public bool firstBlood = false;
	private float lastTime;

	void Update () {
	
		float dt = Time.time - lastTime;
		if(dt >= 3.0f && coneSpreeLabel != null){
			coneSpreeLabel.enabled = false;
		}
	}
	
	void Start () {
		
		Debug.LogError ("======================== is this used ==================== ???");
		if(coneSpreeLabel != null){
			coneSpreeLabel.enabled = false;
		}
	}
	
	public void ProcessSpree(int count){
		
		// Count 1 shows only while firstBlood is false; firstBlood is public, so setting it back
		// to false re-arms it.
		if( count == 1 && 	firstBlood == false ){
			Debug.Log("First blood");
			if(coneSpreeLabel != null){
				coneSpreeLabel.text = "First blood";
				coneSpreeLabel.enabled = true;
			}
			firstBlood = true;
			lastTime = 	Time.time;
		}
		
		
		if(count == 2){
			Debug.Log("Double Kill!!!");
			if(coneSpreeLabel != null){
				coneSpreeLabel.text = "Double Kill!!!";
				coneSpreeLabel.enabled = true;
			}
			lastTime = 	Time.time;
		}
		
		if(count == 3){
			Debug.Log("Kill!ng SPREE!!!");
			if(coneSpreeLabel != null){
				coneSpreeLabel.text =  "Kill!ng SPREE!!!";
				coneSpreeLabel.enabled = true;
			}
			lastTime = 	Time.time;
		}
		
	}
}
