/*
 * On click, creates the Achievmentrules prefab in the MainMenuView pool, replacing its last entry,
 * unless an object of that name already exists.
 */
using UnityEngine;

public class OpenAchievementTip : MonoBehaviour {

    void OnClick()
    {
        if (GameObject.Find("Achievmentrules") == null)
        {
            if (GameObject.Find("Achievmentrules"))
            {
                return;
            }

            CreatePrefabCommand.Do(new string[] { "Achievmentrules" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", string.Empty);
        }
    }
}
