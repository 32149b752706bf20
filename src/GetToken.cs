/*
 * Keeps the signed-in player's name, email and auth token in ConfigFile and mirrors the token and
 * email into player prefs. While enabled it listens to NetworkChecker.SignInCallBack. On sign-in
 * it either clears the identity when no local user is authenticated, or takes the user name and
 * asks the Play Games platform for a server auth code, whose callback stores the token. The
 * remaining handlers each log, and the token and email handlers store their value the same way.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class GetToken : MonoBehaviour {
	void Start () {
	    
    }
	
	
	
	void OnEnable(){
		NetworkChecker.SignInCallBack += OnSignIn;
	}
	void OnDisable(){
		NetworkChecker.SignInCallBack -= OnSignIn;
	}
	
	void OnSignIn(){
		
		Debug.Log("GetToken -> OnSignIn");
		if(!Social.localUser.authenticated){
			
            // The empty token is persisted too, so a token saved in an earlier session does not
            // outlive a signed-out start.
            ConfigFile.UserToken = "";
			PlayerPrefsWrapper.SetString("playerToken", ConfigFile.UserToken);
			
			ConfigFile.UserEmail = "";
			ConfigFile.UserName = ConfigFile.UserId;
			
		} else {
			ConfigFile.UserName = Social.localUser.userName;
            ((PlayGamesPlatform)Social.Active).GetServerAuthCode(getTokenCallBack);
		}
	}
	
	void getTokenCallBack(CommonStatusCodes state, string token){
		Debug.Log("getTokenCallBack " + state + " : " + token);
		// On any other status the previously stored token is left unchanged.
		if(state == CommonStatusCodes.Success){
			
			ConfigFile.UserToken = token;
			PlayerPrefsWrapper.SetString("playerToken", ConfigFile.UserToken);
		}
	}
	
	
	
	void onPlayGamesEmail(string email){
		Debug.Log("Email: " + email);
		ConfigFile.UserEmail = email;
		
		PlayerPrefsWrapper.SetString("playerEmail", ConfigFile.UserEmail);
	}
	
	void onPlayGamesToken(string token){
		Debug.Log("Token: " + token);
		ConfigFile.UserToken = token;
		
		PlayerPrefsWrapper.SetString("playerToken", ConfigFile.UserToken);
	}
	
	void onPlayGamesTokenFailed(string msg){
		Debug.Log("PlayGames Token Retrieve Failed: " + msg);
	}
	
	void onPlayGamesTokenEnded(string msg){
		Debug.Log("PlayGames Token Retrieve Ended: " + msg);
	}
	
	void onGameCenterAuthDone(string token){
		Debug.Log(token);
		
		ConfigFile.UserToken = token;
		PlayerPrefsWrapper.SetString("playerToken", ConfigFile.UserToken);
	}
	
	void onGameCenterAuthError(string error){
		Debug.Log(error);
	}
	
}
