/*
 * Asks servers whether Ramadan mode is on and which scheduled events are active now, caching both
 * in PlayerPrefs so RamadanEnabled can read them. Start checks the mode, keeping the stored value
 * if the request fails, then runs GetEvents. GetEvents keeps only enabled events whose time window
 * contains the current time, after moving yearly, monthly and weekly repeats forward. Update calls
 * Apply whenever the Ramadan field changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class RamadanManager : MonoBehaviour
{

	public bool Ramadan;
	
	public List<RamadanEnabled> Enable = new List<RamadanEnabled>();
	public List<RamadanEnabled> Disable = new List<RamadanEnabled>();
	
	
	private bool ramadan_;
	
	public class EventInfo
	{
		public string Name;
	}
	
	private class EventData
	{
		public List<EventInfo> Events = new List<EventInfo>();
	}

	
	public static bool HasEvent(string name)
	{
		// Deserialises the cache on every call; with no stored key it parses an empty list, so the
		// result is false.
		var data = JsonMapper.ToObject<EventData>(PlayerPrefs.GetString("Ramadan_EventData", JsonMapper.ToJson(new EventData())));
		return data.Events.Exists((EventInfo e) => e.Name == name);
	}
	
	IEnumerator Start()
	{
		var enabled = PlayerPrefs.GetInt("Ramadan", 0);
		
		var form = new WWWForm();
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		var www = RequestManager.Get(ConfigFile.InformationServer + "on_ramadan.jsp", form);
		
		yield return www;
		
		// On a request error the previously stored value is kept; any reply other than "true"
		// after trimming means off.
		if (www.error == null)
		{
			if (www.text.Trim() == "true")
			{
				enabled = 1;
			}
			else
			{
				enabled = 0;
			}
		}
		
		PlayerPrefs.SetInt("Ramadan", enabled);
		
		Ramadan = enabled != 0;
		
		yield return StartCoroutine(GetEvents());
		
		
		yield break;
	}

	IEnumerator GetEvents()
	{
		var form = new WWWForm();
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		var www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_schedule_event.jsp", form);
		
		yield return www;
		
		if (www.error == null)
		{
			var response = JsonMapper.ToObject(www.text);
			if (response.IsObject)
			{
				try
				{
					// A reply carrying Error is only logged; events are parsed only in the catch
					// branch, when reading Error fails.
					string error = (string)response["Error"];
					Debug.LogError(error);
				}
				catch
				{
					try
					{
						var events = response["Events"];
						if (events.IsArray)
						{
							var data = new EventData();
							var now = DateTime.Now;
							for (var i = 0; i < events.Count; i++)
							{
								var @event = events[i];
								var name = (string)@event["name"];
								var enable = (bool)@event["enable"];
								
								var time = @event["time"];
								var repeat = (int)time["repeat"];
								// Both values are millisecond strings; for example, duration
								// 3600000 gives one hour.
								var epoch = (long)long.Parse((string)time["start_time"]);
								var duration = (long)long.Parse((string)time["duration"]);
								
								var time_ = new DateTime(1970, 1, 1).AddTicks((long)epoch * TimeSpan.TicksPerMillisecond);
								
								var ts = TimeSpan.FromMilliseconds(duration);
								
							var year = time_.Year;
							var month = time_.Month;
							var day = time_.Day;
							var hour = time_.Hour;
							var min = time_.Minute;
							var sec = time_.Second;
							
							
							
							if (repeat == 4) //Yearly
							{ //Adjust the actual date
								// Moves to the same date this year, clamping the day, so Feb 29
								// becomes Feb 28 in a non-leap year.
								time_ = new DateTime(now.Year, month, Math.Min(day, DateTime.DaysInMonth(now.Year, month)), hour, min, sec);
							}
							else if (repeat == 3) //Monthly
							{
								// Moves to this month, with the day clamped, so 31 becomes 30 in
								// April.
								time_ = new DateTime(now.Year, now.Month, Math.Min(day, DateTime.DaysInMonth(now.Year, now.Month)), hour, min, sec);
							}
							else if (repeat == 2) //Weekly
							{
								// Moves the start forward by whole weeks to the latest occurrence
								// that is not after now.
								var weeks = (long)Math.Floor((now - time_).TotalDays / 7);
								// Example: a start 20 days ago gives floor(20 / 7) = 2, so it
								// moves 14 days forward to 6 days ago.
								if (weeks > 0)
								{
									time_ = time_.AddDays(weeks * 7);
								}
							}
							
							
							// Active only when now is strictly after the start and less than the
							// duration has passed.
							if (now - time_ < ts && now > time_ && enable)
							{
								data.Events.Add(new EventInfo() {Name = name});
							}
								
								
							
								// Logs every parsed event, kept or not.
								Debug.Log("Found Event: " + name);
							}
							
							// The cache is replaced only when Events is an array; otherwise the
							// old cache stays.
							PlayerPrefs.SetString("Ramadan_EventData", JsonMapper.ToJson(data));
						}
					}
					catch (Exception ex)
					{
						Debug.LogException(ex);
					}
				}
			}
		}
	}
	
	
	
	void Update()
	{
		// Apply runs from Update while once_ is set; once_ starts true and is set again on each
		// change.
		if (ramadan_ != Ramadan)
		{
			ramadan_ = Ramadan;
			once_ = true;
		}
		
		if (once_)
		{
			once_ = true;
			Apply();
		}
	}
	
	void OnLevelWasLoaded()
	{
		Apply();
	}
	
	private bool once_ = true;
	

	
	private void Apply()
	{
		
	}
}
