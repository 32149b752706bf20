/*
 * Fetches the race leaderboards once from the server and saves the leading name and score of each
 * of three race tables in player prefs, then destroys itself. Awake keeps the object across scene
 * loads so the Start coroutine can finish. Start sends the bundle identifier and a version field,
 * parses the reply as GetRaceResult, and writes keys only for lists that are present and
 * non-empty.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;


public class GetRaceHighscore : MonoBehaviour {
	public GetRaceResult scores2;
	
	void Awake(){
		GameObject.DontDestroyOnLoad (this.gameObject);
	}
	
	IEnumerator Start ()
	{
		WWWForm form = new WWWForm();
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		form.AddField ("version", 3);
		WWW www = RequestManager.Get (ConfigFile.SERVER_URL + "get_score_race.jsp", form);
		yield return www;
		if(www != null && www.isDone && string.IsNullOrEmpty(www.error)){
			// Only the text before the first newline is parsed, so anything after it in the reply
			// is ignored.
			GetRaceHighscore.GetRaceResult result = JsonMapper.ToObject<GetRaceResult>(www.text.Split('\n')[0]);
			
			if(string.IsNullOrEmpty(result.error)){
				if(result.race_scores != null && result.race_scores.Count > 0){
					// Index 0 is taken as the leader; no sorting is done here.
					PlayerPrefsWrapper.SetString("RaceTopPlayer", 	result.race_scores[0].name);
					PlayerPrefsWrapper.SetString("RaceTopScore", result.race_scores[0].score.ToString());
					Debug.Log("Race Score Updated");
				}
				
				if(result.race2_scores != null && result.race2_scores.Count > 0){
					PlayerPrefsWrapper.SetString("Race2TopPlayer", 	result.race2_scores[0].name);
					PlayerPrefsWrapper.SetString("Race2TopScore", result.race2_scores[0].score.ToString());
						Debug.Log("Race 2 Score Updated");
				}
				
				if(result.race3_scores != null && result.race3_scores.Count > 0){
					PlayerPrefsWrapper.SetString("Race3TopPlayer", 	result.race3_scores[0].name);
					PlayerPrefsWrapper.SetString("Race3TopScore", result.race3_scores[0].score.ToString());
							Debug.Log("Race 3 Score Updated");
				}
			}
		} else if(www!= null){
			Debug.LogError(www.error);
		}
		// Reached after a success, a server-reported error or a transport error alike, so each
		// instance makes the request only once.
		Destroy (gameObject);
	}
	
	
	public class GetRaceResult{
		public string error;
		public List<GetScorePlayerDouble> race_scores;
		public List<GetScorePlayerDouble> race2_scores;
		public List<GetScorePlayerDouble> race3_scores;
	}
	
	
	public class GetScorePlayerDouble
		{
		public string name;
		public double score;
		public string guid;
		public string country_code;
	}
}
