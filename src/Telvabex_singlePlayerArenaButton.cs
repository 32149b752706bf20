/*
 * Holds one private GameObject reference, and its Start, Activate, DeActivate and Update bodies
 * are empty.
 */
using UnityEngine;

public class Telvabex_singlePlayerArenaButton : MonoBehaviour {
	private GameObject arena;
	
	// Use this for initialization
	void Start () {
	}
	void Activate(){
	}
	void DeActivate(){
	}
	void Update(){
	}
}
