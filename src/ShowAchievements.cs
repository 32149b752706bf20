/*
 * Sets the icon child's texture file on Start. On click it shows the platform achievements UI, but
 * asks NetworkChecker to sign in first if the local user isn't authenticated.
 */
using UnityEngine;

public class ShowAchievements : MonoBehaviour {

	// Use this for initialization
	void Start () {


        utiles.findChildByName<UITextureDynamic>(gameObject, "icon").File = "google_ach";
	}
	
	void OnClick()
    {

        if (!UnityEngine.Social.localUser.authenticated)
        {
            NetworkChecker.Instance.AskSignIn();
            return;
        }

		Debug.Log("Showing Achievement");
        UnityEngine.Social.ShowAchievementsUI();

    }
}
