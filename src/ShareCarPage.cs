/*
 * Handles the buttons of a car-sharing page. Two share actions build an invitation link for carId
 * and open the native share sheet. Two buttons open social pages in the browser, and one spawns an
 * info page from Resources. Both share actions prefix the id with "DWS_" for one specific bundle
 * identifier and pass the same product string to GameData.Share.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

public class ShareCarPage : MonoBehaviour
{
	public string carId;
    
    public GameObject shareDDCheck;
    public GameObject shareTLCheck;
    public GameObject facebookFollowCheck;
    public GameObject youtubeSubscribeCheck;
	// Use this for initialization
	void Start () 
	{
	
	}
	
    void onDDShareClicked()
    {
        // productStr holds the car id, prefixed with "DWS_" when the bundle identifier matches.
        string productStr = carId;
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            productStr = "DWS_" + productStr;
        }
        string text = "Hey ... Play dubai drift";
		// Packs user id, product and bundle identifier into one semicolon-separated string, which
		// goes through ToBase64 and is sent as the single data parameter.
		string input = ConfigFile.UserId+";"+productStr+";"+GameConfig.bundleIdentifier;
        string base64 = input.ToBase64();
        string url = "https://norvotor.example/store/invitationDD.php?data="+base64;

		
		Debug.Log("Share button clicked ...");
		
		ShareSheet _shareSheet 	= new ShareSheet();
		_shareSheet.Text 			= text;
		_shareSheet.URL 			= url;
		
		NPBinding.Sharing.ShowView(_shareSheet, finishedSharing);
        // Called right after ShowView, independent of the result later passed to finishedSharing.
        GameData.Share(productStr);
    }

    void onTLShareClicked()
    {
        
        string productStr = carId;
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            productStr = "DWS_" + productStr;
        }
        string text = "Hey ... Play Turbo League";
		// Unlike the other share action, user id and product are sent as separate plain query
		// parameters.
		string url = "https://norvotor.example/store/invitation.php?userId="+ConfigFile.UserId+"&product="+productStr;

		
		Debug.Log("Share button clicked ...");
		
		ShareSheet _shareSheet 	= new ShareSheet();
		_shareSheet.Text 			= text;
		_shareSheet.URL 			= url;
		
		NPBinding.Sharing.ShowView(_shareSheet, finishedSharing);
        GameData.Share(productStr);
    }
	private void finishedSharing (eShareResult _result)
	{
		Debug.Log("finishedSharing with result " + _result);
	}
    void onFacebookFollowClicked()
    {
        Application.OpenURL("https://www.facebook.com/DubaiDriftGame/");
    }

    void onYoutubeSubscribeClicked()
    {
        Application.OpenURL("https://www.youtube.com/user/AlveZaGames");
    }

    void onMoreInfoClicked()
    {
        // Loads the ShareInfoPage prefab and creates a copy of it; the copy is not kept in any
        // field.
        GameObject infoPageReference = Resources.Load("ShareInfoPage") as GameObject;
        GameObject thePage = Instantiate(infoPageReference) as GameObject;
        
    }
}
