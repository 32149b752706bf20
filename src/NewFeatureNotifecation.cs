/*
 * Shows a new-feature badge until the player clicks it once, and remembers that click per
 * hierarchy path in EncryptedPlayerPrefs.
 */
using UnityEngine;
public class NewFeatureNotifecation : MonoBehaviour {

	public GameObject button;
	private string nameStr = string.Empty;

	void Awake()
	{
		Transform t = this.transform;
		// Builds the path from this object up to the root, ending in a slash, such as
		// "Root/Menu/Badge/", which keys the saved flag.
		while(t != null)
		{
			nameStr = t.gameObject.name + "/" + nameStr;
			t = t.parent;
		}

		Debug.Log("====================================== " + nameStr);
		if(EncryptedPlayerPrefs.GetInt("notifecation_"+nameStr,0) == 1)
			gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick()
	{
		// The flag is saved before the click is forwarded, so the badge stays hidden on later
		// loads.
		EncryptedPlayerPrefs.SetInt("notifecation_"+ nameStr,1);
		gameObject.SetActive(false);
		button.SendMessage("OnClick");

	}

}
