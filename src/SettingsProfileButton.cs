/*
 * On press, opens the "profile_menu" prefab under "MainMenuView", but only when the loaded level
 * has no track data. On a track level, it only logs an error. Start logs an error on every load.
 * onOK activates the UIRadioButton on the object named "controlsButton" when one is found.
 */
using UnityEngine; 

public class SettingsProfileButton : MonoBehaviour
{
    void Start()
    {
        Debug.LogError("Is this used ? ...");
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            TrackData data = TrackListData.GetDataOf(Application.loadedLevelName);

            if (data == null)
            {
                CreatePrefabCommand.Do(
                new string[] { "profile_menu" },
                AddToPoolProperty.AddType.ReplaceLast,
                "MainMenuView",
                string.Empty);
            }
            else
            {
                Debug.LogError("Is this used ? ...");
            }
        }
    }

    void onOK()
    {
        GameObject controlsButton = GameObject.Find("controlsButton");
        if (controlsButton)
        {
            controlsButton.GetComponent<UIRadioButton>().Activate();
        }
    }
}
