/*
 * Opens ProfileRewardsGui through GuiManager.PushGui when clicked, unless an object with that name
 * already exists.
 */
using UnityEngine;

public class LoadWeeklyRewards : MonoBehaviour
{
    void Start()
    {
    }

    void OnClick()
    {
        if (GameObject.Find("ProfileRewardsGui"))
            return;

        GuiManager.PushGui("ProfileRewardsGui", "ProfilePage");
    }
}
