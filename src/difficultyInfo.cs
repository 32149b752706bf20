using UnityEngine;

// To make the difficulty selectable, this component should be attached on gameobject

public class difficultyInfo : MonoBehaviour
{
    //this is the difficulty value that is to be saved into pref
    public string diffValue;
    
    //following two values are to be set when this difficulty value is selected
    public UILabelDynamic lapsLabel;

	// number of opponents
	public int oppValue;

    public UILabelDynamic oppLabel;
    // money
    public UILabelDynamic moneyLabel;
    // xp
    public UILabelDynamic xpLabel;
    // Star
    public UILabelDynamic starLabel;
    public bool clearPrefsOnStart = true;
    public string diffkey = "difficulty";
    public string lapKey = "LapNumber";

    // number of laps
    public int lapValue = 1;
    public string oppKey = "gameAIPlayers";

    public string timeKey = "time";

    // time increase if any else
    public int timeValue = 30; 

    // xp key into pref
    public string xpKey = "quickXP";

    public int xpValue = 10;
    public string moneyKey = "quickMoney";
    public int moneyValue = 100;
    public string starKey = "quickStar";
    public int starValue = 15;

    /// <summary>
    /// Disables itself at start; Activate still works because it is called by message, not by
    /// Update.
    /// </summary>
    void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }


    void Activate()
    {

        // Practice mode shows zeros from gameTypeInfo, so the reward labels are left alone.
        string gameType = PlayerPrefsWrapper.GetString("selected_gameType", "lap");

        if (!Manager.Instance.Release)
        {
            Debug.Log("OnClick");
        }

        // The values are saved even in practice; only the labels are skipped.
        PlayerPrefsWrapper.SetString(diffkey, diffValue);
        PlayerPrefsWrapper.SetInt(lapKey, lapValue);
        if (lapsLabel != null)
        {
            lapsLabel.TextKey = lapValue.ToString();
        }

        PlayerPrefsWrapper.SetInt(oppKey, oppValue);

        if (oppLabel != null && gameType.ToLower() != "practice")
        {
            oppLabel.TextKey = oppValue.ToString();
        }

        PlayerPrefsWrapper.SetInt(timeKey, timeValue);
        PlayerPrefsWrapper.SetInt(xpKey, xpValue);
        PlayerPrefsWrapper.SetInt(moneyKey, moneyValue);
        if (moneyLabel != null && gameType.ToLower() != "practice")
        {
            moneyLabel.TextKey = moneyValue.ToString();
        }
        PlayerPrefsWrapper.SetInt(xpKey, xpValue);
        if (xpLabel != null && gameType.ToLower() != "practice")
        {
            xpLabel.TextKey = xpValue.ToString();
        }
        PlayerPrefsWrapper.SetInt(starKey, starValue);
        if (starLabel != null && gameType.ToLower() != "practice")
        {
            starLabel.TextKey = starValue.ToString();
        }
    }
}
