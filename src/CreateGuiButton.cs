using UnityEngine;
using Gui;

/// <summary>
/// Switches the GUI to the named screen when clicked, with an empty second argument.
/// </summary>
public class CreateGuiButton : MonoBehaviour {
	
	public string gui;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnClick(){
		GuiManager.SetGui(gui, string.Empty);
	}
}
