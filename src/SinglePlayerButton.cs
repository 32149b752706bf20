/*
 * On click, puts the menu into single-player mode. It clears the GUI, shows an ad and sets the
 * game type. It then sets single_player_gui, pushes select_mode_gui on top of it, and blocks
 * camera rotation.
 */
using UnityEngine; 

public class SinglePlayerButton : MonoBehaviour
{
    void Start()
	{
    }
	
	void OnClick()
	{
		CameraRotate c = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		if(c != null)
		{
			c.DisableGUI();
		}
		
		GuiManager.ClearGui();
		AdManager.ShowPlayGameAd();		
        GameManager.gameType = "single player";
        GameManager.IsFullReplay = false;
        GuiManager.SetGui("single_player_gui", string.Empty);
		GuiManager.PushGui("select_mode_gui", "single_player_gui");
		CameraRotate.instance.DisableRotating = 1000;	
        // The region search is stopped by coroutine name, which only stops it if it was started by
        // that string name.
        NetworkLobby.FindingBestRegion = false; 

        //I am not Uisng Photon In single Player
        NetworkLobby.Instance.StopCoroutine("FindBestRegion");
        PhotonNetwork.Disconnect();
    }
}
