using UnityEngine;
using System;

[Serializable]
public class AchievementInfo
{
	public string key; //индификатор награды
	public string name; //Имя награды
	public string description; // Описание
	public string imageBG; // картинка
	public bool isCompleted; //Завершен?
	public int xp; //如何での経験値報酬
	/// <summary>
	/// Money reward, stored alongside xp and star.
	/// </summary>
	public int money;
	public int star; //如何での星の報酬
}

/// <summary>
/// Asset holding the achievement list. Each entry is one serialized AchievementInfo.
/// </summary>
public class AchievementInfoData : ScriptableObject {

 	public AchievementInfo[] achievementList; //данные достижений

}
