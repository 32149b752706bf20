/*
 * Plain field holder for daily XP reward data, including an Error string.
 */
using UnityEngine;

public class DailyXpReply 
{
	public int RewardDays;
	
	public int ConsecutiveDays;
	
	public int RewardXP;
	
	public int TotalXP;
	
	public string Text;
	
	public string Image;
	
	public string Error;

}
