/*
 * On Start, shows the multiplayer_main panel under Camera/Anchor/Panel and hides five sibling
 * panels, so the menu always opens on that screen.
 */
using UnityEngine;

public class MultiplayerMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Each path must exist, because Transform.Find returns null for a missing child and
        // reading gameObject from it would throw.
        transform.Find("Camera/Anchor/Panel/multiplayer_main").gameObject.SetActive(true);
        transform.Find("Camera/Anchor/Panel/customize").gameObject.SetActive(false);
        transform.Find("Camera/Anchor/Panel/multiplayer_connectionTesting").gameObject.SetActive(false);
        transform.Find("Camera/Anchor/Panel/serverScreen").gameObject.SetActive(false);
        transform.Find("Camera/Anchor/Panel/hostList").gameObject.SetActive(false);
        transform.Find("Camera/Anchor/Panel/name").gameObject.SetActive(false);
	}

    	
}
