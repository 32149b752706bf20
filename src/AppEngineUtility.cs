/*
 * Sends game statistics and event logs to a server whose base address comes from the stored
 * "ServerUrl" preference, and reads the device's public IP, city and country from a web page. Each
 * upload coroutine builds a form from its arguments, adds platform and device details, sends it
 * through RequestManager.Get to a path under that base, waits for the reply, and only logs the
 * result. All logging runs only when Manager.Instance.Release is false. logEvent collects distinct
 * event names in a comma-separated preference. UploadLogEvents later sends that list synchronously
 * and clears it once the server replies without error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// App engine utility for logging.
/// </summary>
public class AppEngineUtility {
	public static string SupportEmail  = "support@studio.example";
	public static string FaceBookUrl  = "support@studio.example";
	public static string TwitterUrl   = "support@studio.example";
	public static string YoutubeUrl   = "support@studio.example";
	
	public static bool is_Ads = true;
	public static bool is_More = true;
	public static bool is_Flurry = true;
	public static bool is_InApp = true;
	public static bool is_Sms = true;
	public static bool is_Email = true;
	public static bool is_Offline = true;
	public static bool is_Push = true;
	
	/// <summary>
	/// Set by getLocation after it parses its page; until then they hold their default null.
	/// </summary>
	public static string ip;
	public static string city;
	public static string country;
	
	/// <summary>
	/// Uploads the stats to AppServer
	/// </summary>
	/// <param name="stats">stats as key,value pairs of string </param>
	public IEnumerator UploadStats(Dictionary<string, string> stats)
	{		
		if(!Manager.Instance.Release) Debug.Log("UploadStats started");
		WWWForm wwwForm = new WWWForm();
		
		foreach(string key in stats.Keys)
		{
			wwwForm.AddField(key, stats[key]);
			if(!Manager.Instance.Release) Debug.Log(key + " : " + stats[key]);
		}
		
		wwwForm.AddField("game","Racing Khalifa");
		wwwForm.AddField("platform", Application.platform.ToString());
		wwwForm.AddField("device_model", SystemInfo.deviceModel.ToString());
		wwwForm.AddField("device_name",  SystemInfo.deviceName.ToString());
		wwwForm.AddField("device_type",  SystemInfo.deviceType.ToString());
		
		// The base URL has no default here, so an unset preference gives a request to just the
		// path.
		string url = PlayerPrefsWrapper.GetString("ServerUrl");
		
		WWW www = RequestManager.Get(url + "/gamestats/", wwwForm);
		
		if(!Manager.Instance.Release) Debug.Log("URL : " + www.url);
		
		// Suspends the coroutine until the request finishes; the reply is only read after this.
		yield return www;
		
		// The outcome is only logged: nothing is retried or returned to the caller, so a failed
		// upload is lost.
		try
		{
			if (string.IsNullOrEmpty(www.error))
			{
				if(!Manager.Instance.Release) Debug.Log(www.text);
			}
			else
			{
				if(!Manager.Instance.Release) Debug.Log("Error: " + www.error);
			}
		}
		catch (Exception exception)
		{
			if(!Manager.Instance.Release) Debug.Log(exception.Message);
			if(!Manager.Instance.Release) Debug.Log(exception.StackTrace);
		}
		
		if(!Manager.Instance.Release) Debug.Log("UploadStats finished");
	}
	
	/// <summary>
	/// Uploads the multiplayer stats to AppServer
	/// </summary>
	/// <param name="serverName">Server name.</param>
	/// <param name="noOfPlayers">No of players.</param>
	/// <param name="playTime">Play time.</param>
	/// <param name="controlType">Control type.</param>
	/// <param name="language">Language.</param>
	public IEnumerator UploadMultiplayerStats(string serverName, string noOfPlayers, string playTime, string controlType, string language)
	{		
		if(!Manager.Instance.Release) Debug.Log("UploadMultiplayerStats started");
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("server_name", serverName);
		wwwForm.AddField("no_of_players", noOfPlayers);
		wwwForm.AddField("play_time", playTime);
		wwwForm.AddField("control_type", controlType);
		wwwForm.AddField("language", language);		
		
		wwwForm.AddField("platform", Application.platform.ToString());
		wwwForm.AddField("device_model", SystemInfo.deviceModel.ToString());
		wwwForm.AddField("device_name",  SystemInfo.deviceName.ToString());
		wwwForm.AddField("device_type",  SystemInfo.deviceType.ToString());
		
		string url = PlayerPrefsWrapper.GetString("ServerUrl");
		
		// Same request pattern as UploadStats but without caller-supplied keys, posting to the
		// multiplayer stats path.
		WWW www = RequestManager.Get(url +"/multistats/", wwwForm);
		
		if(!Manager.Instance.Release) Debug.Log("URL : " + www.url);
		
		yield return www;
		
		try
		{
			if (string.IsNullOrEmpty(www.error))
			{
				if(!Manager.Instance.Release) Debug.Log(www.text);
			}
			else
			{
				if(!Manager.Instance.Release) Debug.Log("Error: " + www.error);
			}
		}
		catch (Exception exception)
		{
			if(!Manager.Instance.Release) Debug.Log(exception.Message);
			if(!Manager.Instance.Release) Debug.Log(exception.StackTrace);
		}
		
		if(!Manager.Instance.Release) Debug.Log("UploadMultiplayerStats finished");
	}
	
	/// <summary>
	/// Same pattern again for package unlock data, without the start and finish log lines the other
	/// uploads write.
	/// </summary>
	public IEnumerator UploadPackageInfo(string player, string package, string type, string reqXP)
	{
		WWWForm wwwForm = new WWWForm();
		
		wwwForm.AddField("player", player);
		wwwForm.AddField("package", package);
		wwwForm.AddField("type", type);
		wwwForm.AddField("required_xp", reqXP);
		
		string url = PlayerPrefsWrapper.GetString("ServerUrl");
		
		WWW www = RequestManager.Get(url + "/packagestats/", wwwForm);
		
		if(!Manager.Instance.Release) Debug.Log("URL : " + www.url);
		
		yield return www;
		
		try
		{
			if (string.IsNullOrEmpty(www.error))
			{
				if(!Manager.Instance.Release) Debug.Log(www.text);
			}
			else
			{
				if(!Manager.Instance.Release) Debug.Log("Error: " + www.error);
			}
		}
		catch (Exception exception)
		{
			if(!Manager.Instance.Release) Debug.Log(exception.Message);
			if(!Manager.Instance.Release) Debug.Log(exception.StackTrace);
		}
	}
	
	/// <summary>
	/// Fetches a web page and cuts values out of its HTML by searching for fixed label text, so it
	/// depends on the page keeping that exact markup.
	/// </summary>
	public IEnumerator getLocation()
	{
		WWW wwwText = RequestManager.Get("http://www.ip-adress.com/");		

		yield return wwwText;
		
		string ips = string.Empty;
		
		ips = wwwText.text;
		// The IP is the text after the colon that follows the address label, up to the next tag.
		ips = ips.Substring(ips.IndexOf("Your IP address is:"),ips.IndexOf("</h3>"));
		ips = ips.Substring(ips.IndexOf(":") + 1);
		ips = ips.Substring(0, ips.IndexOf("<"));
		
		string citys = wwwText.text;
		
		city = citys;
		country=citys;
		// The city is taken from after the location label, up to the next tag and then up to "
		// in".
		city = city.Substring(city.IndexOf("Your IP Address Location:"), city.IndexOf("</h3>"));
		city = city.Substring(city.IndexOf(":") + 1);
		city = city.Substring(0, city.IndexOf("<"));
		city = city.Substring(0, city.IndexOf(" in"));
		
		// The country is the text starting two characters after the first ">" of the flag image
		// tag.
		country = country.Substring(country.IndexOf("<img src=\"/flags/"), country.IndexOf("</h3>"));
		country = country.Substring(0,country.IndexOf("</h3>"));
		country = country.Substring(country.IndexOf(">")+2);
		
		ip = ips;			
		if(!Manager.Instance.Release) Debug.Log("get locations : ip" + ip);
	}
	
	/// <summary>
	/// Logs an event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	public static void logEvent(string eventName)
	{
		// Names are kept as one comma-separated preference and saved at once, so they survive
		// until UploadLogEvents succeeds.
		string AppEngineLogs = PlayerPrefsWrapper.GetString("AppEngineLogs", string.Empty);
		
		if(AppEngineLogs == string.Empty)
		{
			AppEngineLogs = eventName;
		}
		else
		{
			// Duplicates are found by substring search, so a name that appears inside one already
			// stored, such as "Race" when "RaceWon" is present, is not appended.
			if(!AppEngineLogs.Contains(eventName))
				AppEngineLogs += "," + eventName;
		}
		
		PlayerPrefsWrapper.SetString("AppEngineLogs",AppEngineLogs);
		PlayerPrefsWrapper.Save();
	}
	
	/// <summary>
	/// Runs synchronously rather than as a coroutine. When the stored list is empty it returns at
	/// once without a request.
	/// </summary>
	public static void UploadLogEvents()
	{
		string AppEngineLogs = PlayerPrefsWrapper.GetString("AppEngineLogs", string.Empty);
		
		if(AppEngineLogs == string.Empty)
		{
			if(!Manager.Instance.Release) Debug.Log("AppEngine : No Log events to upload");
			return;
		}
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("AppEngineLogs",PlayerPrefsWrapper.GetString("AppEngineLogs", string.Empty));
		wwwForm.AddField("platform", Application.platform.ToString());
		wwwForm.AddField("device_model", SystemInfo.deviceModel.ToString());
		wwwForm.AddField("device_name",  SystemInfo.deviceName.ToString());
		wwwForm.AddField("device_type",  SystemInfo.deviceType.ToString());
		
		string url = PlayerPrefsWrapper.GetString("ServerUrl");
		
		WWW www = RequestManager.Get(url + "/gamelogs/", wwwForm);
		
		if(!Manager.Instance.Release) Debug.Log("URL : " + www.url);
		
		// Spins on isDone, blocking the calling thread until the request completes.
		while (!www.isDone) 
		{
			
		}
		
		try
		{
			if (string.IsNullOrEmpty(www.error))
			{
				if(!Manager.Instance.Release) Debug.Log(www.text);
				
				// The list is cleared only on a reply without error, so after a failure the same
				// events are sent again on the next call.
				PlayerPrefsWrapper.SetString("AppEngineLogs",string.Empty);
			}
			else
			{
				if(!Manager.Instance.Release) Debug.Log("Error: " + www.error);
			}
		}
		catch (Exception exception)
		{
			if(!Manager.Instance.Release) Debug.Log(exception.Message);
			if(!Manager.Instance.Release) Debug.Log(exception.StackTrace);
		}
	}
}
