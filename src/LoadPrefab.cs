/*
 * On click, opens the GUI given by name if no object with that name exists yet.
 */
using UnityEngine;

public class LoadPrefab : MonoBehaviour {

	public string name;
	public bool authorizationRequired = true;
	// Use this for initialization
	void Start () {
	}
	
	void OnClick() {
        // Unauthenticated users are asked to sign in first, unless review mode is set or
        // authorization is not required.
        if (!Social.localUser.authenticated && !ConfigFile.IOSUnderReview && authorizationRequired)
        {
            NetworkChecker.Instance.AskSignIn();
            return;
        }

		GameObject foundByName = GameObject.Find(name);
		if (foundByName == null)
		{
			GuiManager.SetGui(name, string.Empty);
			if (CameraRotate.instance != null)
			{
				CameraRotate.instance.DisableRotating = 1000f;
			}

		}
	}
}
