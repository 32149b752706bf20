/*
 * Starts hosting a multiplayer lobby, either from a button press or from code. OnEnable shows the
 * saved server name in serverLabel. A press saves the label text, moves the scene's NetworkLobby
 * to "CreateHostState" and sends onSucceed to sender. Create adds the component, sets its fields
 * and presses it at once.
 */
using UnityEngine;

public class ButtonMultiplayerCreate : MonoBehaviour {


	[HideInInspector]
	public GameObject sender;
	
	[HideInInspector]
	public string onSucceed;
	
	[HideInInspector]
	public string onFailed;
	
	public UILabel serverLabel;
	
	void Start () {
		logFlurry();
	}
	
	void logFlurry()
    {
    }
	

	void OnEnable()
	{
		if( serverLabel)
			serverLabel.text = PlayerPrefsWrapper.GetString("serverName", "enter server name");
	}
	

	void create()
	{
		NetworkLobby lobby = (NetworkLobby)FindObjectOfType(typeof(NetworkLobby));
		// Without a NetworkLobby in the scene, nothing is saved and no message is sent.
		if(lobby)
		{
            if(serverLabel != null)
            { PlayerPrefsWrapper.SetString("serverName", serverLabel.text); }
				
			lobby.NextState("CreateHostState");
			
			sender.SendMessage(onSucceed);
		}
	}
	
	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			PlayerPrefsWrapper.SetInt("A9", 1);
			create();
		}
	}
	
	public static void Create(GameObject sender, string onFinishCall, string onFailCall)
	{
		ButtonMultiplayerCreate b = sender.AddComponent<ButtonMultiplayerCreate>() as ButtonMultiplayerCreate;
		b.sender = sender;
		b.onSucceed = onFinishCall;
		b.onFailed = onFailCall;
		b.OnPress(true);
	}
}
