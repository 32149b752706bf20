/*
 * On click, banned players see the ban message; everyone else has chat disabled through GUIManager
 * and sees the inbox.
 */
using UnityEngine;

public class OpenBigChat : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	void OnClick(){
		
		if (PlayerConfig.isBanned) {
			GuiManager.ShowBanMessage(this.gameObject, PlayerConfig.message, PlayerConfig.timeLeft, PlayerConfig.banType);
			return;
		}
		
		GUIManager.instance.DisableChat();
		
		InboxUIHandler.instance.Show();
	}
}
