using UnityEngine;

public class ButtonMultiplayerGarage : MonoBehaviour {
	public string menuToLoad = "garage_menu";
	// Use this for initialization
	void Start () {
		// Carries only a menu name; no behaviour beyond this log.
		Debug.LogError("Is this used?!!!");
	}
}
