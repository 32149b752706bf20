/*
 * Fires the scene's special action buttons through a lazily found shared instance.
 */
using UnityEngine;

// singleton that represents the group of special action buttons
public class SpecialActionGroup : MonoBehaviour
{
    public UIButtonMessage[] specialbuttons;

    private static SpecialActionGroup _instance;
    public static SpecialActionGroup instance
    {
        get
        {
            // The first access searches the scene and caches the result, which stays null if no
            // instance exists.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<SpecialActionGroup>();
            }
            return _instance;
        }
    }
    public void FireActiveAction()
    {
        // Only the first active button, in array order, receives OnPress(true).
        foreach (var button in specialbuttons)
        {
            if (button.gameObject.activeInHierarchy)
            {
                button.gameObject.SendMessage("OnPress", true);
                break;
            }
        }
    }


    void Start()
    {

    }

    void Update()
    {

    }
}
