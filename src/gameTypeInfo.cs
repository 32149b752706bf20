/*
 * Stores this object's own name field, which hides the inherited object name, under key when
 * Activate runs and shows it on gameTypeLabel. Start logs an error and disables the component at
 * once.
 */
using UnityEngine;

public class gameTypeInfo : MonoBehaviour
{
    ///<summary>
    /// this is the style value that is to be saved into pref
    /// </summary>
    
    public string name;
    public UILabelDynamic gameTypeLabel;
    public UILabelDynamic oppLabel;
    public UILabelDynamic moneyLabel;
    public UILabelDynamic xpLabel;
    public UILabelDynamic starLabel;
    public string key = "gameLogicType";

    public bool clearPrefsOnStart = true;
    void Start()
    {
       Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }

    void Activate()
    {
        if (!Manager.Instance.Release)
        {
            Debug.Log("OnClick");
        }

        PlayerPrefsWrapper.SetString(key, name);
        if (gameTypeLabel != null)
            gameTypeLabel.TextKey = name;

        // The comparison ignores case, so "Practice" also resets the opponent, money, XP and star
        // labels to "0"; other types leave those labels unchanged.
        if (name.ToLower() == "practice")
        {
            if (oppLabel != null)
            {
                oppLabel.TextKey = (0).ToString();
            }
            if (moneyLabel != null)
            {
                moneyLabel.TextKey = (0).ToString();
            }
            if (xpLabel != null)
            {
                xpLabel.TextKey = (0).ToString();
            }
            if (starLabel != null)
            {
                starLabel.TextKey = (0).ToString();
            }
        }
    }
}
