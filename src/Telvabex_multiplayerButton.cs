/*
 * Holds two private GameObject references, and its Start, Activate and DeActivate bodies are
 * empty.
 */
using UnityEngine;

public class Telvabex_multiplayerButton : MonoBehaviour {
	private GameObject multiPlayerMain;
	private GameObject serverScreen;
	
	// Use this for initialization
	void Start () {
	}
	void Activate(){
	}
	void DeActivate(){
	}
}
