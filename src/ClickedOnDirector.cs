/*
 * Toggles a garage panel on click: an open instance is destroyed; otherwise current GUI is
 * cleared, listed objects hidden, the named prefab shown through GuiManager and the instance
 * opened with enableGui.
 */
using UnityEngine;

public class ClickedOnDirector : MonoBehaviour {
	public GameObject[] disableGui;
	public GameObject[] enableGui;
	public string prefab = "DirectorGarage";
	void OnClick()
	{
        if (DirectorGarage.instance != null)
        {
            DestroyImmediate(DirectorGarage.instance.gameObject);
        }
        else
        {
            if(CameraRotate.instance != null)
            {
                CameraRotate.instance.DisableGUI();
            }
            GuiManager.ClearGui();
            foreach(GameObject g in disableGui)
            {
			    // Null entries are logged and skipped, so the remaining objects are still hidden.
			    if (g == null) {
				    Debug.Log("Please link disableGui properly");
			    }else{
                    g.SetActive(false);
			    }
            }

			

            GuiManager.SetGui(prefab, string.Empty);

            // Checked again after SetGui; if no instance exists by then, Open is never called.
            if (DirectorGarage.instance != null)
            {
                DirectorGarage.instance.enableGui = enableGui;
                DirectorGarage.instance.Open();
            }
        }
	}
}
