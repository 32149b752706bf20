/*
 * On click, disables the camera GUI if present, clears the GUI, and creates the "UI Root
 * (2D)(settings)" prefab under "MainMenuView", replacing the last entry.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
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
			new string[] {	"UI Root (2D)(settings)" },
			AddToPoolProperty.AddType.ReplaceLast,
			"MainMenuView",
			string.Empty);
	}
}
