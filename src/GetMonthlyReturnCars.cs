/*
 * Requests the reward car list from the server and shows one car button per returned reward,
 * hiding the remaining buttons. All buttons start hidden in Awake, so nothing appears if the
 * request fails or the server reports an error. When exactly one or two rewards arrive, the
 * visible buttons are shifted along x by an amount derived from the spacing of the first two
 * slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class GetMonthlyReturnCars : MonoBehaviour 
{
	public List<RewardsChecker.Reward> Rewards = new List<RewardsChecker.Reward>();
	
	private RewardsChecker rewardsChecker;

	public List< CarButton1> cars = new List< CarButton1>();

	public Color grayColor = new Color(1, 1, 1, 0.4f);

	private void Awake()
	{
		// Hidden before the request so no button shows stale content while waiting.
		foreach (var item in cars)
		{
			item.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		StartCoroutine("LoadCars");
	}

	IEnumerator LoadCars()
	{
		var form = new WWWForm();
		form.AddField ("userID", ConfigFile.UserId);
		form.AddField ("accessToken", ConfigFile.UserToken);
		
		form.AddField("bundleVersion", GameConfig.bundleVersion);
		form.AddField("bundleVersionCode", GameConfig.androidBundleVersionCode);
		
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		var item = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_daily_rewards.jsp", form);
		yield return item;
		
		if (item == null || !string.IsNullOrEmpty(item.error))
		{
			Debug.LogError(item != null ? item.error : "empty replay");
			yield break;
		}
		var response = item.text.Split('\n');
		var result = JsonMapper.ToObject<DailyRewardsReturn>(response[0]);

		if (result == null)
		{
			Debug.LogError("empty replay");
			
			yield break;
		}

		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError(result.Error);
			yield break;
		}

		for (var i = 0; i < result.Rewards.Count; i++)
		{
			// Ids are handed to SetCar without the "DWS_" prefix.
			result.Rewards[i] = result.Rewards[i].Replace("DWS_", string.Empty);
		}

		if (rewardsChecker == null)
			rewardsChecker = FindObjectOfType<RewardsChecker>();

		for (var i = 0; i < cars.Count; i++)
		{
			// Buttons beyond the number of rewards stay hidden; rewards beyond the number of
			// buttons are never shown.
			if (i >= result.Rewards.Count)
			{
				cars[i].gameObject.SetActive(false);
				continue;
			}
			var script = cars[i].GetComponent<CarButton1>();
			
			// The grid comes from a RewardsChecker found in the scene, so one must exist when
			// rewards are shown.
			script.grid = rewardsChecker.carsGrid;
			script.SetCar(result.Rewards[i]);
			script.gameObject.SetActive(true);
		}

		// Shifts by the distance between the first two slots, so cars needs at least two entries;
		// e.g. slots at x=0 and x=100 move a single button from 0 to 100, or two buttons by 50
		// each to 50 and 150.
		if (result.Rewards.Count == 1)
		{
			var distance = (cars[1].transform.localPosition - cars[0].transform.localPosition).magnitude;
			var p = cars[0].transform.localPosition;
			p.x += distance;
			cars[0].transform.localPosition = p;
		}
		else if (result.Rewards.Count == 2)
		{
			var distance = (cars[1].transform.localPosition - cars[0].transform.localPosition).magnitude * 0.5f;
			var p0 = cars[0].transform.localPosition;
			p0.x += distance;
			cars[0].transform.localPosition = p0;
			var p1 = cars[1].transform.localPosition;
			p1.x += distance;
			cars[1].transform.localPosition = p1;
		}
	}

	public class DailyRewardsReturn
	{
		public List<string> Rewards;
		public string Error;
	}
	
	public void OnOk()
	{
		// Removes the popup at once when the player confirms.
		DestroyImmediate(gameObject);
	}
}
