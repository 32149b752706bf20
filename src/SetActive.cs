/*
 * On click, clears the GUI through GuiManager, then sets go active or inactive to match enable,
 * logging an error when go is unset.
 */
using UnityEngine;
public class SetActive : MonoBehaviour
{
	public GameObject go;
	public bool enable = false;
	void Start ()
	{
	}
	void OnClick()
	{
		GuiManager.ClearGui();
		
		if (go) 
			go.SetActive(enable);
		else
			Debug.LogError("EnableGameObject : go = null");
    }
}
