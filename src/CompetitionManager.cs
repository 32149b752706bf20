/*
 * Polls the competition endpoint every 60 seconds and drives a countdown label from the reply.
 * SetCompetitionTime stores the start, the end and a server clock offset in static fields.
 * ServerTime and updateCompetitionTime read those fields each frame once serverTimeFetched is set.
 * When there is no current competition, a second request fetches the latest past one by ID and
 * caches its JSON; otherwise the current reply is cached. OnClick opens the competition board from
 * the last error-free reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CompetitionManager : MonoBehaviour
{
	[HideInInspector]
	public string
		imageUrl = "";
	private static long
		startCompetitionTime;

	private static long
		endCompetitionTime;

	private static long
		lastServerTime;

	[HideInInspector]
	public static bool
		serverTimeFetched;

	/// <summary>
	/// Server clock minus local clock, in milliseconds. It is refreshed on each error-free reply
	/// and added to NowMillSecs by ServerTime.
	/// </summary>
	private static long
		serverTimeDiffrent;

	public UILabel 
		infoLabel;

	public UITexture
		competetionImage;

	public UILabel 
		rankLabel;

	private static Get_competition_2Reply
		lastSuccees;

	void Awake()
	{
		rankLabel.text = "Rank :0";
	}

	// Use this for initialization
	void Start ()
	{
		this.StartCoroutine(getCompetition());
	}

	private static long
		NowMillSecs
	{
		get
		{
			return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		}
	}
	
	private static long
		NowSecs
	{
		get
		{
			return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
		}
	}
	
	/// <summary>
	/// Estimated server time in milliseconds. If the server sent Now 1,000,000 while NowMillSecs
	/// was 999,000, the offset is 1,000, and three seconds later this returns 1,003,000. Before the
	/// first applied reply it uses PhotonNetwork.time, converted from seconds.
	/// </summary>
	private static long
		ServerTime
	{
		get
		{
			if (serverTimeFetched)
				return NowMillSecs + serverTimeDiffrent;
			else 
			    return (long)(PhotonNetwork.time * 1000.0);
		}
	}
	
	private static long
		ServerTimeSeconds
	{
		get
		{
			return ServerTime / 1000L;
		}
	}
	
	private static long
		ServerTimeTicks
	{
		get
		{
			return ServerTime * TimeSpan.TicksPerMillisecond;
		}
	}
	
	
	/// <summary>
	/// Start, End and Now must parse as long; otherwise long.Parse throws before serverTimeFetched
	/// is set.
	/// </summary>
	private void SetCompetitionTime(Get_competition_2Reply cReply)
	{
		startCompetitionTime = long.Parse(cReply.Detail.Start);
		endCompetitionTime = long.Parse(cReply.Detail.End);
		lastServerTime = long.Parse(cReply.Now);
		imageUrl = cReply.Detail.ImageURL;
		
		string
			lastCompootionImage = PlayerPrefsWrapper.GetString("LastCompetetionImage");

		if (lastCompootionImage != imageUrl)
		{
			lastCompootionImage = imageUrl;
			PlayerPrefsWrapper.GetString("LastCompetetionImage", lastCompootionImage);
		}
		
		serverTimeDiffrent = lastServerTime - NowMillSecs;
		updateCompetitionTime();

		if (competetionImage)
		{
			competetionImage.gameObject.SetActive(true);
		}

		if (infoLabel)
		{
			infoLabel.gameObject.SetActive(true);
		}

		if (rankLabel)
		{
			rankLabel.text = "Rank:" + cReply.Rank;
		}
		
		// Set last so that Update and OnClick only read the static fields after all of them are
		// filled.
		serverTimeFetched = true;
	}

	/// <summary>
	/// Returns "Starts in:" followed by days, hours, minutes and seconds before the start, the same
	/// parts without a prefix between start and end, and "Results" otherwise. A non-positive start
	/// or end leaves that bound at the default DateTime, so with no end, any moment not before the
	/// start gives "Results".
	/// </summary>
	public static string updateCompetitionTime()
	{
		DateTime
			now = new DateTime();

		DateTime
			start = new DateTime();

		DateTime
			end = new DateTime();

		string
			countDown = string.Empty;

		long
			t = ServerTimeTicks;

		if (t > 0L)
		{
			// Now, start and end are all converted from milliseconds to ticks and get the same
			// 1970-year shift, so comparisons and differences between them stay consistent.
			now = new DateTime(ServerTimeTicks);
			now = now.AddYears(1970);
		}
		else
		{
			countDown = string.Empty;
		}

		if (startCompetitionTime > 0L)
		{
			start = new DateTime(startCompetitionTime * TimeSpan.TicksPerMillisecond);
			start = start.AddYears(1970);
		}
		else
		{
			countDown = string.Empty;
		}

		if (endCompetitionTime > 0L)
		{
			end = new DateTime(endCompetitionTime * TimeSpan.TicksPerMillisecond);
			end = end.AddYears(1970);
		}
		else
		{
			countDown = string.Empty;
		}

		TimeSpan
			diff;

		TimeSpan
			restDate;

		if (now < start)
		{
			DateTime
				temp = start.ToLocalTime();

			diff = temp.Subtract(now.ToLocalTime());

			countDown = string.Empty;

			// Each TimeSpan part is printed even when it is zero; 1 day 2 h 3 min 4 s before the
			// start gives "Starts in: 1d 2h 3m 4s".
			if (diff.Days >= 1)
			{
				countDown += " " + diff.Days.ToString("0") + "d";
			}
			else
			{
				countDown += " 0d";
			}


			if (diff.Hours >= 1)
			{
				countDown += " " + diff.Hours.ToString("0") + "h";
			}
			else
			{
				countDown += " 0h";
			}


			if (diff.Minutes >= 1)
			{
				countDown += " " + diff.Minutes.ToString("0") + "m";
			}
			else
			{
				countDown += " 0m";
			}


			if (diff.Seconds >= 1)
			{
				countDown += " " + diff.Seconds.ToString("0") + "s";
			}
			else
			{
				countDown += " 0s";
			}

			countDown = "Starts in:" + countDown;
		}
		else if (now >= start && now < end)
		{
			restDate = (end.ToLocalTime().Subtract(now.ToLocalTime()));

			countDown = string.Empty;

			if (restDate.Days >= 1)
			{
				countDown += " " + restDate.Days.ToString("0") + "d";
			}
			else
			{
				countDown += " 0d";
			}


			if (restDate.Hours >= 1)
			{
				countDown += " " + restDate.Hours.ToString("0") + "h";
			}
			else
			{
				countDown += " 0h";
			}


			if (restDate.Minutes >= 1)
			{
				countDown += " " + restDate.Minutes.ToString("0") + "m";
			}
			else
			{
				countDown += " 0m";
			}


			if (restDate.Seconds >= 1)
			{
				countDown += " " + restDate.Seconds.ToString("0") + "s";
			}
			else
			{
				countDown += " 0s";
			}
		}
		else 
		{
			countDown = "Results";
		}

		return countDown;
	}

	// Update is called once per frame
	void Update ()
	{
		if (serverTimeFetched == false)
		{
			return;
		}

		infoLabel.text = updateCompetitionTime();
	}

	/// <summary>
	/// LitJson maps JSON keys to public fields by name, so these field names must match the
	/// server's keys.
	/// </summary>
	public class GetScorePlayer3
	{
		public string 
			name;

		public int
			score;

		public string
			guid;

		public string
			country_code;

		public string
			image_url;

		public string
			update_time;
	}

	public class CompetitionInfoDetail
	{
		public int ID;

		public string Name = string.Empty;

		/// <summary>
		/// Start and End carry milliseconds as strings. The "-1" default means there is no current
		/// competition, which getCompetition and OnClick test for.
		/// </summary>
		public string Start = "-1";

		public string End = "-1";

		public string ImageURL;

		public List<string> Rewards = new List<string>();

		public string Type;

		public string ImageURL2;

		public string CompetitionURL;

		public string Message = "You have won this on competition";

		public int NumberOfWinners;
	}
	
	public class Get_competition_2Reply
	{
		public CompetitionInfoDetail Detail;
		
		public string Now;
		
		public List<GetScorePlayer3> Top;

		public List<int> list;

		public string Error;

		public int Rank;

		public int Score;
	}

	/// <summary>
	/// Repeats every 60 seconds for the component's lifetime. A transport error is logged and ends
	/// the loop for good, while a reply carrying Error is skipped until the next round.
	/// </summary>
	private IEnumerator getCompetition()
	{
		while (true)
		{
			WWWForm form = new WWWForm();

			form.AddField("list", 1);

			form.AddField("version", 2);

			form.AddField("userID", ConfigFile.UserId);

			form.AddField("accessToken", ConfigFile.UserToken);

			form.AddField("bundle", GameConfig.bundleIdentifier);
			
			WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp", form);
			
			yield return www;
			
			if (www != null && String.IsNullOrEmpty(www.error) == false)
			{
				Debug.LogError(www.error);
				
				yield break;
			}

			string
				json = www.text.Split(new char[]{'\n'})[0];//消除末尾的回车

			Get_competition_2Reply
				getReply = JsonMapper.ToObject<Get_competition_2Reply>(json);

			if (String.IsNullOrEmpty(getReply.Error))
			{
				lastSuccees = getReply;

				SetCompetitionTime(getReply);

				// No current competition: the last listed ID is added to the same form and that
				// competition is requested. Only its JSON is cached, and lastSuccees keeps the
				// current reply.
				if (lastSuccees.Detail.Start.Equals("-1") && getReply.list.Count > 0)
				{
					int
						lastCompetitionId = getReply.list[getReply.list.Count - 1];

					form.AddField("id", lastCompetitionId);

					form.AddField("bundle", GameConfig.bundleIdentifier);

					www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp", form);

					yield return www;

					if (String.IsNullOrEmpty(www.error) == false)
					{
						Debug.LogError(www.error);

						yield break;
					}

					json = www.text.Split(new char[]{'\n'})[0];//消除末尾的回车

					getReply = JsonMapper.ToObject<Get_competition_2Reply>(json);

					if (String.IsNullOrEmpty(getReply.Error))
					{
						EncryptedPlayerPrefs.SetString("get_competition_2", json);

						EncryptedPlayerPrefs.Save();
					}
				}
				else if (lastSuccees.Detail.Start.Equals("-1") == false)
				{
					EncryptedPlayerPrefs.SetString("get_competition_2", json);

					EncryptedPlayerPrefs.Save();
				}
			}

			yield return new WaitForSeconds(60f);

		}
	}

	/// <summary>
	/// Ignored until a reply has been applied. The board receives a copy of the ID list; a current
	/// competition is also set as both Current and Last, and its ID is appended to that copy.
	/// </summary>
	void OnClick()
	{
		if (serverTimeFetched == false)
		{
			return;
		}
		else if (lastSuccees.list.Count == 0 && lastSuccees.Detail.Start.Equals("-1"))
		{
			Debug.LogError("no competition found");

			return;
		}

		GameObject
			go = GuiManager.SetGui("CompetitionBoard", string.Empty);

		if (lastSuccees != null)
		{
			CompetitionBoard
				board = go.GetComponentInChildren<CompetitionBoard>();

			board.AllCompetitionID = new List<int>(lastSuccees.list);
			
			if (lastSuccees.Detail.Start.Equals("-1") == false)
			{
				board.Current = lastSuccees;
				
				board.Last = lastSuccees;

				board.AllCompetitionID.Add(lastSuccees.Detail.ID);
			}
		}
	}
}
