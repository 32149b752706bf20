/*
 * Shows a daily XP reward panel. Awake finds the child camera and background texture and hides the
 * camera. Start runs GetDailyXpReward only when the local social user is signed in. That coroutine
 * sends the user id, token and bundle to the server, waits up to a countdown and parses the JSON
 * reply. It saves the reward and consecutive day counts, and when XP is above zero it fills the
 * image and text and shows the camera. Close hides it again.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;

public class DailyXPReward: MonoBehaviour 
{
	
	public DailyXPReward Instance;
	public GameObject          	CameraObj;
	public UITextureDynamic     texture;
	public UILabelDynamic       Label;
	public bool testing = false;
	/// <summary>
	/// A countdown in whole seconds that is never reset, so a second run on the same instance
	/// starts from what is left. At 0, the coroutine waits for the request with no limit.
	/// </summary>
	float timeLimit =5;
	// Use this for initialization
	void Awake () 
	{
		Instance=this;
		if(CameraObj==null)
		{
	 		CameraObj = utiles.findChildByName(gameObject,"Camera");
		}
		CameraObj.SetActive(false);

		if(texture == null)
		{
			texture = utiles.findChildByName<UITextureDynamic>(this,"background");
		}


	}

	void Start()
	{
		if(Social.localUser.authenticated)
		{
			StartCoroutine(GetDailyXpReward());
		}

	}

	public IEnumerator GetDailyXpReward()
	{
		

		string userID = string.Empty;
		if(Social.localUser.authenticated)
        	userID = ConfigFile.UserId;
		else
		{
			Debug.LogError("User is not authenticated, returning from GetDailyXpReward");
			yield break;
		}

		WWWForm form = new WWWForm();
		form.AddField("userID", userID);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		string error = string.Empty;
		WWW www = RequestManager.Get(ConfigFile.SERVER_URL +"get_daily_xp.jsp",form);

		
		if(timeLimit<=0)
		{
			yield return www;
			error  = www.error;
		}else
		{
			while(!www.isDone && timeLimit>0)
			{
				timeLimit--;
				yield return new WaitForSeconds(1);
			}

			// If the countdown hits 0 on the last tick, this reports "time limit" even when the
			// request finished during that last one-second wait. For example, 5 goes to 0 after
			// five waits.
			if(timeLimit<=0)
			{
				error="time limit";
			}
			else
			{
				error  = www.error;
			}
		}
		 
		

		
		if(string.IsNullOrEmpty(error))
		{
			try
			{
				// Any exception from parsing or from SetupDailyRewardXP is dropped by the empty
				// catch without being logged.
				DailyXpReply reply = JsonMapper.ToObject<DailyXpReply> (www.text);
				if((string.IsNullOrEmpty(reply.Error ))) 
				{

					if(reply.RewardXP >0)
					   SetupDailyRewardXP(reply);
					// Both counts are saved even when RewardXP is zero.
					PlayerPrefsWrapper.SetInt("RewardDays",reply.RewardDays);
					PlayerPrefsWrapper.SetInt("ConsecutiveDays", reply.ConsecutiveDays);
				
				}
				else
				{
					
					Debug.LogError(reply.Error);
				}
			}
			catch	
			{
			}
		}
		else
		{

			Debug.LogError(error);
		}

	}

	private void SetupDailyRewardXP(DailyXpReply dailyXp)
	{
		if(dailyXp == null) { throw new ArgumentNullException("dailyXp"); }
		if(!string.IsNullOrEmpty(dailyXp.Image))
		{
		 	texture.File=dailyXp.Image;
		}
		
		if(!string.IsNullOrEmpty(dailyXp.Text))
		{
			Label.TextKey=dailyXp.Text;
		}
		
		CameraObj.SetActive(true);

	}

	void Close()
	{
		CameraObj.SetActive(false);
	}
}
