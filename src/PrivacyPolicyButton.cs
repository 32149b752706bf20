/*
 * On click, disables the camera GUI if present, clears the GUI, and creates the "PrivacyPolicy"
 * prefab under "MainMenuView", replacing the last pooled entry.
 */
using UnityEngine; 

public class PrivacyPolicyButton : MonoBehaviour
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
		CreatePrefabCommand.Do(
			new string[] {	"PrivacyPolicy" },
			AddToPoolProperty.AddType.ReplaceLast,
			"MainMenuView",
			string.Empty);
	}
}
