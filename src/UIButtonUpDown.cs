/*
 * Swaps a button between its icon and icon_d children while it is pressed. OnPress turns the new
 * child on at once, and LateUpdate turns the old one off once it sees the state change.
 */
using UnityEngine;

public class UIButtonUpDown : MonoBehaviour
{
    bool nowPressed;
    bool latePressed;

    void Start()
    {
        // Setting latePressed to true before calling OnPress(false) makes LateUpdate see a change,
        // so icon_d is hidden on the first frame.
        latePressed = true;
        OnPress(false);
    }

    void LateUpdate()
    {
        if(nowPressed != latePressed)
        {
            if (nowPressed)
            {
                utiles.enableChildrenByName(gameObject.transform, false, "icon");
            }
            else
            {
                utiles.enableChildrenByName(gameObject.transform, false, "icon_d");
            }

            latePressed = nowPressed;
        }


    }

    void OnPress(bool isPressed)
    {
        nowPressed = isPressed;


        if (nowPressed)
        {
            utiles.enableChildrenByName(gameObject.transform, true, "icon_d");
        }
        else
        {
            utiles.enableChildrenByName(gameObject.transform, true, "icon");
        }
    }
}
