/*
 * On click, clears the pro flag and clears the whole GUI.
 */
using UnityEngine;

public class CloseWhenClicked : MonoBehaviour 
{
    void OnClick()
    {
        NetworkLobby.isPro = false;
        GuiManager.ClearGui();
    }
}
