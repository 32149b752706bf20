/*
 * Unity component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;


public class ChatBubble : MonoBehaviour {	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
