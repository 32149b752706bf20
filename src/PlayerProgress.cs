/*
 * Stores scores and lock states in preferences through PlayerPrefsWrapper. Scores go under the
 * level path plus _Score and read as 0 when absent; the lock state is the string true or false
 * stored under the path itself.
 */
using UnityEngine;

public class PlayerProgress {
	
	public static PlayerProgress Instance;
	
	private PlayerProgress()
	{

	}
	
	static PlayerProgress()
	{
		Instance = new PlayerProgress();
	}
	
	public static void SetScoreForLevel(string levelPath, float score)
	{
		string preferenceKey = levelPath + "_Score";
		PlayerPrefsWrapper.SetFloat(preferenceKey, score);
	}
	
	public static float GetScoreForLevel(string levelPath)
	{
		string preferenceKey = levelPath + "_Score";
		return PlayerPrefsWrapper.GetFloat(preferenceKey, 0f);
	}
	
	public static void UnlockLevel(string levelPath)
	{
		PlayerPrefsWrapper.SetString(levelPath, "true");
	}
	
	public static void LockLevel(string levelPath)
	{
		PlayerPrefsWrapper.SetString(levelPath, "false");
	}
	
	public static bool IsUnlocked(string levelPath)
	{
		bool isUnlocked = false;
		// Only a stored value of exactly true unlocks. When no key exists, a path containing Curve
		// counts as unlocked without being stored, and any other path is saved as false.
		if(PlayerPrefsWrapper.HasKey(levelPath))
		{
			string levelStatus = PlayerPrefsWrapper.GetString(levelPath);
			if(levelStatus == "true")
			{
				Debug.Log("level stat: "+levelStatus);
				isUnlocked = true;
			}	
		}else{
			//auto unlock the basic level
			if(levelPath.Contains("Curve")){
				return true;
			}

			PlayerPrefsWrapper.SetString(levelPath, "false");
			isUnlocked = false;
		}
		
		return isUnlocked;
	}
}
