/*
 * Shows a day count stored in player prefs as a "days/max" label and a percentage progress bar.
 * Awake clears both displays, Start calls Refresh, and Refresh restarts the coroutine that reads
 * the count. Clicking opens the profile cars GUI unless it is already present.
 */
using UnityEngine;
using System.Collections;

public class RewardMeter : MonoBehaviour {

    #region Variables

    private static RewardMeter _instance;
    public UILabelDynamic pbLabel_MonthlyReturn;
    public progressBarGUI pbGui_MonthlyReturn;
    public string rewardKey = "RewardDays";
    public int _max = 30;

    #endregion

    #region Params

    /// <summary>
    /// Lazily found in the scene on first access and cached afterwards.
    /// </summary>
    public static RewardMeter instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RewardMeter>();

            }
            return _instance;
        }

    }

    #endregion


    #region MonoBehaviour

    private void Awake()
    {
                
        pbLabel_MonthlyReturn.TextKey = "-";
        pbGui_MonthlyReturn.progress = 0;
    }


    private void Start()
    {        
        Refresh();
    }

    #endregion
    public void Refresh()
    {
        StopCoroutine("GetRewardReturn");
        StartCoroutine("GetRewardReturn");
    }

    IEnumerator GetRewardReturn()
    {
        int rewardDays = PlayerPrefsWrapper.GetInt(rewardKey);
        int days = rewardDays;
        // For example, 12 stored days with _max 30 give 0.4, a label "12/30" and progress 40.
        float valueMargin = (float)days / (float)_max;

        pbLabel_MonthlyReturn.TextKey = days + "/" + (_max).ToString();
        pbGui_MonthlyReturn.progress = Mathf.RoundToInt(valueMargin * 100);

        yield break;

    }
        
    private void OnClick()
    {
        // GameObject.Find returns null when no active object has that name, so the GUI opens only
        // once.
        if (GameObject.Find("ProfileCarsGui")) return;



        GuiManager.SetGui("ProfileCarsGui", string.Empty);


    }

}
