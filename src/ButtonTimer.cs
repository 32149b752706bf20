/*
 * Runs a cooldown bar for a repeatable social achievement button. A click grants the achievement
 * reward, records the click time in lastDateTime and starts filling progressSlider from 0 to 1
 * over expireTime seconds. Further clicks are ignored until Update sees that the time has run out.
 * The click time is saved under achievementKey plus "_DateTime" when the component is disabled and
 * restored when it is enabled, so the cooldown keeps counting while the button is hidden. Start
 * fills optional cash and star labels from the achievement info.
 */
using UnityEngine;
using System;

public class ButtonTimer : MonoBehaviour {

	public UISlider progressSlider;
	public DateTime lastDateTime;

    /// <summary>
    /// Cooldown length in seconds; the slider value is the elapsed seconds divided by this.
    /// </summary>
    public double expireTime = 60;

	/// <summary>
	/// True while a cooldown is running; StartTimer returns early while it is set.
	/// </summary>
	public bool shouldStartTimer = false;
	public bool activateOnClick = true;
    public string achievementKey;

    void Awake()
    {
        progressSlider = GetComponentInChildren<UISlider>();
    }

    void Start()
    {
        AchievementInfo aInfo = AchievementsManager.Instance.GetSocialAchievement(achievementKey);

        UILabelDynamic money_label = null;
        UILabelDynamic star_label = null;

        Transform money = transform.FindChild("cashLabel");

        if (money)
            money_label = money.gameObject.GetComponent<UILabelDynamic>();

        Transform star = transform.FindChild("starLabel");

        if (star)
            star_label = star.gameObject.GetComponent<UILabelDynamic>();

        if (money_label)
            money_label.TextKey = aInfo.money.ToString();

        if (star_label)
            star_label.TextKey = aInfo.star.ToString();
    }
 
	void Update () {
        if (shouldStartTimer)
        {
            TimeSpan timeSpan = DateTime.Now.Subtract(lastDateTime);

            double t = timeSpan.TotalSeconds;

			// Once the elapsed time reaches expireTime, the bar is pinned full and the timer
			// stops; for example 75 seconds against 60 gives 1.
			if (t >= expireTime)
			{
                shouldStartTimer = false;

                progressSlider.sliderValue = 1;

            }
			else
			{
                // For example, 15 seconds elapsed with expireTime 60 gives 0.25.
                double value = (double)t / (double)expireTime;

                progressSlider.sliderValue = (float)value;
			}

        }
	}

    void OnDisable()
    {
        DateTime _lastDateTime = this.lastDateTime;

        // Stored in the DateTime's default string form, which OnEnable reads back with
        // DateTime.Parse.
        PlayerPrefsWrapper.SetString(achievementKey + "_DateTime", _lastDateTime.ToString());
    }

    void OnEnable()
    {
        string _lastDateTime = PlayerPrefsWrapper.GetString(achievementKey + "_DateTime", string.Empty);

        if (_lastDateTime != string.Empty)
            this.lastDateTime = DateTime.Parse(_lastDateTime);

        // With no saved time, lastDateTime keeps its current value; if it was never set it is
        // DateTime.MinValue, so the elapsed time is far beyond expireTime and the bar shows full.
        TimeSpan timeSpan = DateTime.Now.Subtract(lastDateTime);
        double t = timeSpan.TotalSeconds;

        if (t >= expireTime)
        {
            shouldStartTimer = false;

            progressSlider.sliderValue = 1;

        }
        else
        {
            double value = (double)t / (double)expireTime;

            progressSlider.sliderValue = (float)value;

            shouldStartTimer = true;
        }
    }

	void OnClick () {
		if (!activateOnClick)
		{
			return;
		}
		
		StartTimer ();
	}
	
	void StartTimer() {
        if (shouldStartTimer)
            return;

        progressSlider.sliderValue = 0;

		lastDateTime = DateTime.Now;
		shouldStartTimer = true;

        // Completion is reported before the info is fetched, and the reward below depends only on
        // GetSocialAchievement returning info.
        AchievementsManager.Instance.SocialAchievementCompleted(achievementKey);
        AchievementInfo aInfo = AchievementsManager.Instance.GetSocialAchievement(achievementKey);

        if (aInfo != null)
        {
            int star = PlayerPrefsWrapper.GetInt("Star", 0);
            PlayerPrefsWrapper.SetInt("Star", star + aInfo.star);

            int money = PlayerPrefsWrapper.GetInt("Money", 0);
            PlayerPrefsWrapper.SetInt("Money", money + aInfo.money);

            int xp = PlayerPrefsWrapper.GetInt("TotalXP", 0);
            PlayerPrefsWrapper.SetInt("TotalXP", xp + aInfo.xp);

            UILabelDynamic.Refresh();
        }

    }
	
	void disableButton()
	{		
		UITextureDynamic icon = transform.FindChild("icon").gameObject.GetComponent<UITextureDynamic>();
		UITextureDynamic icon_d = transform.FindChild("icon_d").gameObject.GetComponent<UITextureDynamic>();
        
		this.gameObject.collider.enabled = false;
		icon.enabled = false;
		icon_d.enabled = true;
    }
	
	void enableButton()
	{		
		UITextureDynamic icon = transform.FindChild("icon").gameObject.GetComponent<UITextureDynamic>();
		UITextureDynamic icon_d = transform.FindChild("icon_d").gameObject.GetComponent<UITextureDynamic>();

        this.gameObject.collider.enabled = true;
		icon.enabled = true;
		icon_d.enabled = false;
    }
}
