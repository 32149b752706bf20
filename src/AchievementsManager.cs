using UnityEngine;

/// <summary>
/// The social achievements (like, follow, share...) and their rewards, from the data asset
/// Resources/SocialAchievements. An achievement is completed once per profile.
/// </summary>
public class AchievementsManager
{
	public const string DataFile = "SocialAchievements";

	private static AchievementsManager _instance;
	public static AchievementsManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new AchievementsManager();
			return _instance;
		}
	}

	private AchievementInfoData data;

	private AchievementsManager()
	{
		data = Resources.Load(DataFile, typeof(AchievementInfoData)) as AchievementInfoData;
		if (data == null)
			Debug.LogError("unable to find achievements " + DataFile);
	}

	/// <summary>
	/// The achievement with this key, or null.
	/// </summary>
	public AchievementInfo GetSocialAchievement(string key)
	{
		if (data == null || data.achievementList == null)
			return null;
		foreach (AchievementInfo a in data.achievementList)
		{
			if (a != null && a.key == key)
			{
				a.isCompleted = PlayerPrefsWrapper.GetInt(key, 0) == 1;
				return a;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks the achievement completed. Returns it the first time, so its reward is given once;
	/// null when it was already completed or is unknown.
	/// </summary>
	public AchievementInfo SocialAchievementCompleted(string key)
	{
		AchievementInfo a = GetSocialAchievement(key);
		if (a == null || a.isCompleted)
			return null;
		a.isCompleted = true;
		PlayerPrefsWrapper.SetInt(key, 1);
		PlayerPrefsWrapper.Save();
		return a;
	}
}
