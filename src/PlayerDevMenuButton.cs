/*
 * On click, disables the camera GUI if one exists, switches to the "Player Credits " GUI and
 * blocks camera rotation.
 */
using UnityEngine; 

public class PlayerDevMenuButton : MonoBehaviour {
	
	void Start () {
		
	}
	
	void OnClick()
	{
		CameraRotate c = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		if(c != null) {
			c.DisableGUI();
		}
		
		GuiManager.SetGui("Player Credits ", string.Empty);
		CameraRotate.instance.DisableRotating = 1000;	
	}
}
