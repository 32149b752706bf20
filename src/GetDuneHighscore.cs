/*
 * Fetches the top entries of two dune leaderboards once, stores each leader's name and score in
 * player prefs, and then removes itself. The object survives scene loads so the request can
 * finish, and it is destroyed whether the request succeeds or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class GetDuneHighscore : MonoBehaviour
{
	void Awake()
	{
		// Keeps the coroutine running if a scene change happens before the reply arrives.
		DontDestroyOnLoad(gameObject);
	}

	private IEnumerator Start()
	{
		var form = new WWWForm();
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("version", 2);
		var item = RequestManager.Get(ConfigFile.SERVER_URL + "get_score_dune.jsp", form);
		yield return item;

		if (item != null && item.isDone && string.IsNullOrEmpty(item.error))
		{
			var response = item.text.Split('\n');
			// Only the first line of the reply is parsed as JSON.
			var result = JsonMapper.ToObject<GetDuneResult>(response[0]);

			if (string.IsNullOrEmpty(result.error))
			{
				// Index 0 is taken as the leader; an empty or missing list leaves the previously
				// stored values untouched.
				if(result.dune_scores != null && result.dune_scores.Count > 0)
				{
					PlayerPrefsWrapper.SetString("DuneTopPlayer", result.dune_scores[0].name);
					PlayerPrefsWrapper.SetString("DuneTopScore", result.dune_scores[0].score.ToString());
					Debug.Log("Dune Score Updated");
				}

				if (result.dune2_scores != null && result.dune2_scores.Count > 0)
				{
					PlayerPrefsWrapper.SetString("Dune2TopPlayer", result.dune2_scores[0].name);
					PlayerPrefsWrapper.SetString("Dune2TopScore", result.dune2_scores[0].score.ToString());
					Debug.Log("Dune 2 Score Updated");
				}
			}
		}
		else if (item != null)
			Debug.LogError(item.error);

		Destroy(gameObject);
	}

	public class GetDuneResult
	{
		public string error;
		public List<GetScorePlayerDouble> dune_scores;
		public List<GetScorePlayerDouble> dune2_scores;
	}

	public class GetScorePlayerDouble
	{
		public string name;
		public double score;
		public string guid;
		public string country_code;
	}
}
