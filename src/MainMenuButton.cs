using UnityEngine;

public class MainMenuButton : MonoBehaviour {
	GameObject camera;

	// Use this for initialization
	void Start () {
		// The pulse goes to whatever object carries the HeartBeat component; if none exists,
		// presses do nothing.
		HeartBeat temp = FindObjectOfType(typeof(HeartBeat)) as HeartBeat;
		if(temp){
			camera = temp.gameObject;
		}


	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnPress(){
		if(camera){
			// SendMessage raises an error if no component on that object has a DoPulse method.
			camera.SendMessage("DoPulse");
		}
	}
}
