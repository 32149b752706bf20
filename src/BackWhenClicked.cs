/*
 * On click, clears the pro flag, then hides the review panel if it is showing, or otherwise runs
 * the GUI escape action.
 */
using UnityEngine;

public class BackWhenClicked : MonoBehaviour 
{
    void OnClick()
    {
        NetworkLobby.isPro = false;

        if (ReviewSystem.Instance != null && ReviewSystem.Instance.gui.gameObject.activeSelf)
        {
            ReviewSystem.Instance.Hide();
        }
        else
            GuiManager.OnEscape();
    }
}
