/*
 * Each click on this UI object calls GuiManager.OnEscape.
 */
using UnityEngine; 

public class PopGuiButton: MonoBehaviour
{
	void Start()
	{
	}

	void OnClick()
	{
		GuiManager.OnEscape();
	}
}
