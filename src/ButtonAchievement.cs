/*
 * Shows and grants the reward for the social achievement named by achievementKey. Start fills
 * optional cash and star labels from the achievement's info. A click asks AchievementsManager to
 * mark the achievement completed, and when that returns info it adds the star, money and XP to the
 * saved totals and refreshes the dynamic labels. Two helpers swap the icon for its disabled
 * variant and toggle the collider that receives clicks.
 */
using UnityEngine;

public class ButtonAchievement : MonoBehaviour {

    public string achievementKey;

    void Start()
    {
        int status = PlayerPrefsWrapper.GetInt(achievementKey);
        
        AchievementInfo aInfo = AchievementsManager.Instance.GetSocialAchievement(achievementKey);

        // The cashLabel and starLabel children must exist here, because the checks below only
        // cover a missing label component.
        UILabelDynamic cashLable = transform.FindChild("cashLabel").gameObject.GetComponent<UILabelDynamic>();
        UILabelDynamic starLabel = transform.FindChild("starLabel").gameObject.GetComponent<UILabelDynamic>();

        if (cashLable)
            cashLable.TextKey = aInfo.money.ToString();

        if (starLabel)
            starLabel.TextKey = aInfo.star.ToString();
    }

    void OnClick()
    {
        AchievementInfo aInfo =  AchievementsManager.Instance.SocialAchievementCompleted(achievementKey);

        // A null result means no reward is given. Otherwise each total is read with a default of 0
        // and written back increased, for example Money 100 plus 25 becomes 125.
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
