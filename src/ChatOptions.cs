/*
 * Per-message options button: Setup hides it for the user's own messages, and a click toggles its
 * popup after asking ancestors to hide any other open options popups.
 */
using UnityEngine;

public class ChatOptions : MonoBehaviour
{
    public GameObject Popup;
	public bool isShowing;
	private ChatMessage chatMsg;

	// Use this for initialization
	void Start () {		
	}	
	
    /// <summary>
    /// Reactivated first, so a reused button shows again for other senders' messages.
    /// </summary>
    public void Setup(ChatMessage msg)
	{
		chatMsg = msg;
		gameObject.SetActive(true);
		if(chatMsg.SenderId.Equals(ConfigFile.UserId))
		{
			gameObject.SetActive(false);
		}
	}
    
    void OnClick()
    {		
		Debug.Log("Show Chat options");		
		// DontRequireReceiver avoids an error when no ancestor handles the message.
		SendMessageUpwards("HideAllChatOptions", SendMessageOptions.DontRequireReceiver);
		isShowing = !isShowing;
		Popup.SetActive(isShowing);
    }
	
	void DoReport()
	{
		Debug.Log("DoReport");
    }
	
	public void Hide()
	{
		Popup.SetActive(false);
    }
    private void EnableButton(GameObject go)
    {
        go.collider.enabled = true;
        utiles.findChildByName<UITextureDynamic>(go,"texture",false).File = "GoldBlackButtoonL";
    }
    private void DisableButton(GameObject go)
    {
        go.collider.enabled = false;
        utiles.findChildByName<UITextureDynamic>(go,"texture",false).File = "GoldBlackButtoonL _d";

    }
}
