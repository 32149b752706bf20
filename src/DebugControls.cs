/*
 * Logs a running count each time recieveMessage is invoked by name.
 */
using UnityEngine;

public class DebugControls : MonoBehaviour {
	
	public  int count = 0;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void recieveMessage(){
		
		Debug.Log("DebugControls::receiveMessage() -> Count: " + count++);
		
	}
}
