/*
 * On click, creates the ChatViewer prefab only if no object with that name exists.
 */
using UnityEngine;

public class LoadChat : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	void OnClick() {
		if (GameObject.Find("ChatViewer") == null)
		{
			CreatePrefabCommand.Do(new string[] { "ChatViewer" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", string.Empty);
		}
	}
}
