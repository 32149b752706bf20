/*
 * Handlers for an about screen. Most open a link with Application.OpenURL, and the social link
 * targets are read from static ConfigFile fields. The others start a support email filled with
 * user, game and device details, or ask the player for a store review through the Android plugin.
 */
using UnityEngine;

using Prime31;

public class AboutPage : MonoBehaviour {

  void Start () {
		
	}
	
	void DoWebPage() {
		Application.OpenURL("http://studio.example/");
	}
	
	void DoFB() {
		Debug.Log("DoFB");
		
		string strUrl = "";
		
		strUrl = ConfigFile.FBUrl;

		Application.OpenURL(strUrl);
	}
	
	void DoTwitter() {
		Debug.Log("DoTwitter");
		
		string strUrl = "";
		
		strUrl = ConfigFile.TwitterUrl;

		Application.OpenURL(strUrl);
	}

	void DoYouTube() {
		Debug.Log("DoYouTube");
		
		string strUrl = "";
		
		strUrl = ConfigFile.YoutubeUrl;

		Application.OpenURL(strUrl);
		
	}	
	
	void DoVine() {
		string strUrl = ConfigFile.VineUrl;

		Application.OpenURL(strUrl);
	}	

	void DoEmail() {
        string strVersion = GameConfig.bundleVersion;
		string strTo = "support@studio.example";
		string strSubj = "I have an issue";
		// The body puts user ID, name, game, bundle version, device model and OS each on its own
		// line, then ends with a blank line.
		string strMsg = 
			"ID : " + ConfigFile.UserId + 
			"\nName : " + ConfigFile.UserName +
			"\nGame : "  + ConfigFile.AppName +
			"\nVersion : " + strVersion +
			"\nDevice Model : " + SystemInfo.deviceModel +
			"\nDevice OS : " + SystemInfo.operatingSystem;
			
		string strEnd = "\n\n";
		
		strMsg = strMsg + strEnd;

        // sMsg is built only for the log; the email composer receives the recipient, subject and
        // body as separate arguments.
        string sMsg = strTo + "\n" + strSubj + "\n" + strMsg;
        
        Debug.Log(sMsg);
		EtceteraAndroid.showEmailComposer(strTo,strSubj, strMsg, false);
    }

	private string MyEscapeURL (string url) {
		return WWW.EscapeURL(url).Replace("+","%20");
	}
	
	void DoRateUs() {
		Debug.Log("DoRateUs");
		
		string strMsg = "Do you like this game? Please rate us now!";
		
		EtceteraAndroid.askForReviewNow("Rate Us!", strMsg, false);
	}
}
