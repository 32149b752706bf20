/*
 * Clicking this object switches the GUI to the Bundles screen.
 */
using UnityEngine;

public class BundleIcon : MonoBehaviour 
{
    void OnClick()
    {
        GuiManager.SetGui("Bundles", string.Empty);
    }
}
