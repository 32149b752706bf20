/*
 * Holds the player's ban state in static fields and refreshes it through a heartbeat that lasts
 * for the whole session. PlayerHeartbeat keeps its object across scene loads and loops forever.
 * Each pass sends userID and bundle to heart_beat.jsp and parses the same JSON twice: once for the
 * refresh period and error, once for the ban fields. It then waits that many seconds before the
 * next pass. timeLeft counts down timeRemaining from startTime, which is reset each time a good
 * reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PlayerConfigReply
{
	public Boolean banned;
	public String message;
	public String timeRemain;
}

public class PlayerConfig : MonoBehaviour
{
	public static bool isBanned;
	public static string message;
	public static long timeRemaining;//remaining time until end of ban
	public static int banType;
	public static DateTime startTime;
	
	public static bool reviewBan = false;
	public static bool avatarBan = false;
	public static bool giftBan = false;
	
	public static string timeLeft
	{
		get
		{
		    // Only the largest nonzero unit is shown, and it is truncated. For example,
		    // timeRemaining 90,000,000 ms with 1 h elapsed leaves 86,400,000 ms, which is 1 day,
		    // so the result is "1 day(s)". Under one second, or once the time has run out
		    // (negative components), the result is empty.
		    double miliseconds = timeRemaining - (DateTime.Now-startTime).TotalMilliseconds;
			int stimes = TimeSpan.FromMilliseconds(miliseconds).Days;
		    if(stimes > 0){ return stimes+" day(s)";}
			
			
		    stimes = TimeSpan.FromMilliseconds(miliseconds).Hours;
		    if(stimes > 0){ return stimes+" hour(s)";}
			
		    stimes = TimeSpan.FromMilliseconds(miliseconds).Minutes;
		    if(stimes > 0){ return stimes+" min(s)";}
			
		    stimes = (int) TimeSpan.FromMilliseconds(miliseconds).Seconds;
		    if(stimes > 0){ return stimes+" sec(s)";}
			
			return string.Empty;
		}
	}
}

public class PlayerHeartbeat : MonoBehaviour
{
	public class PlayerHeartReply
	{
		public Int32 refresh;
		public String error;
	}
	
	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
		StartCoroutine(wwwHeartBeat());
	}

	IEnumerator wwwHeartBeat()
	{
		// The period starts at 60 s and stays at its last value whenever a request fails or the
		// reply carries an error.
		Int32 refreshPeriod = 60;

		while (true)
		{
			WWWForm form = new WWWForm();
			form.AddField("userID", ConfigFile.UserId);
			form.AddField("bundle", GameConfig.bundleIdentifier);
			WWW www = RequestManager.Get(ConfigFile.InformationServer + "heart_beat.jsp" , form);
			yield return www;
			
			try
			{
				if(www!=null && www.isDone && string.IsNullOrEmpty(www.error))
				{
					PlayerHeartReply reply = JsonMapper.ToObject<PlayerHeartReply>(www.text);
					if(string.IsNullOrEmpty(reply.error))
					{
						refreshPeriod = reply.refresh;
						// The same reply carries the player's ban state.
						PlayerConfigReply ban = JsonMapper.ToObject<PlayerConfigReply>(www.text);
						PlayerConfig.isBanned = ban.banned;
						PlayerConfig.message = ban.message;
						// timeRemain is parsed only for banned players. Text that is not a number
						// throws, and the exception is caught below after isBanned and message
						// were already set, leaving startTime unchanged.
						PlayerConfig.timeRemaining = ban.banned ? long.Parse(ban.timeRemain) : 0;
						PlayerConfig.startTime = DateTime.Now;
					}
				}
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
			}
			yield return new WaitForSeconds((float)refreshPeriod);
		}
	}
}
