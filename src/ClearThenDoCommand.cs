/*
 * On click, if a command name is set, hides the camera GUI, clears the named pool and then creates
 * the command's prefab as a replacement for the pool's last entry.
 */
using UnityEngine;

public class ClearThenDoCommand : MonoBehaviour
{
    public string command;
    public string poolName = "MainMenuView";
    // Use this for initialization

    void Start()
    {
    }

    void OnClick()
    {
		if (command != string.Empty)
		{
			CameraRotate r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			if (r != null)
				r.DisableGUI();
			Manager.Instance.ClearPool(poolName,false);
			CreatePrefabCommand.Do(new string[]{command}, AddToPoolProperty.AddType.ReplaceLast, poolName, string.Empty);
		}
    }
}
