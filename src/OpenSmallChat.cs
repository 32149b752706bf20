/*
 * Closes the inbox on click; in the garage level the collider is turned off on enable and clicks
 * are ignored.
 */
using UnityEngine;

public class OpenSmallChat : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable() {
		this.gameObject.collider.enabled = !NetworkChecker.IsGarage(Application.loadedLevelName);
	}
	
	void OnClick() {
		if (NetworkChecker.IsGarage(Application.loadedLevelName)) {
			return;
		}
		InboxUIHandler.instance.OnClose();
	}
}
