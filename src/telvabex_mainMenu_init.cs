using UnityEngine;

/// <summary>
/// Fills the main menu from the current profile; run again when the profile changes.
/// </summary>
public class telvabex_mainMenu_init : MonoBehaviour
{
	public void Start()
	{
		UILabelDynamic.Refresh();
	}
}
