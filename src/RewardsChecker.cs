/*
 * Fetches the player's daily XP streak and pending server rewards, groups them, and opens the
 * reward-claim screen. Start stores the static instance and runs getMyRewards once. CheckMyRewards
 * restarts the fetch as a user action, so a network failure shows an error popup.
 * requestVideoClaim waits for the GameData upload to finish before fetching. Inside getMyRewards,
 * the daily-XP request runs first, then a two-second pause, then the rewards request, whose result
 * passes through GroupRewards into ShowClaim. checkRewardsButton is hidden while nothing is
 * claimable and shown again by OnOK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RewardsChecker : MonoBehaviour {

	public UIGridSelected carsGrid;
	public ToggleUnlockButton unlockToggleButton;

	public GameObject checkRewardsButton;
	
	/// <summary>
	/// One reward entry deserialized by LitJson from the get_rewards reply; LitJson maps by member
	/// name, so these field names must match the JSON keys.
	/// </summary>
	public class Reward {
	    public string Type;
	    public int ID;
	    public string Name;
	    public string Message;
		public int NumberOfWinners;
	    public List<string> Rewards = new List<string>();
	    public List<int> AllCompetitionID = new List<int>();
		
	    public string Start;
	    public string End;
	    public string Now;
		
		public string ImageURL;
		public string ImageURL2;
	    public string CompetitionURL;
		public string Error;
	}
	
	/// <summary>
	/// A group of Reward entries shown as one claim. count totals the quantities parsed from single
	/// club consumable strings and stays 0 for every other group.
	/// </summary>
	public class MergedReward {
		
		public string type;
		public int count = 0;
		public List<Reward> Merged = new List<Reward>();
		
		public int [] GetIdsArray(){
			if( Merged.Count == 0 )
				return null;
			
			int [] result = new int[Merged.Count]; 
			
			for( int i = 0; i < Merged.Count; i++) {
				result[i] = Merged[i].ID;
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns the first reward string of each merged Reward, in merge order, or null when
		/// empty; each merged Reward must have at least one entry in Rewards.
		/// </summary>
		public string [] GetProducts(){
			if( Merged.Count == 0 )
				return null;
			
			string [] result = new string[Merged.Count]; 
			
			for( int i = 0; i < Merged.Count; i++) {
				result[i] = Merged[i].Rewards[0];
			}
			
			return result;
		}
	}
	
	/// <summary>
	/// Top-level reply of get_rewards.jsp; a non-empty Error means the reply carries no usable
	/// rewards.
	/// </summary>
	public class RewardsReplay {
		public List<Reward> WinRewards;
		public string Error;
	}
	public static RewardsChecker instance;

	private bool gettingRewards;

	// Use this for initialization
	void Start () {
		instance = this;
		// Started by string name because StopCoroutine("getMyRewards") in CheckMyRewards can only
		// stop coroutines that were started by name.
		StartCoroutine("getMyRewards", false);
	}

	public IEnumerator requestVideoClaim() {
		GameData.Upload();
		// Polls once per second, so the rewards request is only sent after the upload has
		// finished.
		while (GameData.Current.Uploading)
			yield return new WaitForSeconds(1);
		yield return StartCoroutine("getMyRewards", false);
	}
	
	/// <summary>
	/// clickedByUser only decides whether a failed rewards request shows the failure popup;
	/// automatic checks just log.
	/// </summary>
	public IEnumerator getMyRewards( bool clickedByUser ) {
		
		WWWForm form = new WWWForm();
		
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);

		// A failure of this daily-XP request is only logged and never stops the rewards request
		// below.
		WWW wwwDaily = RequestManager.Get(ConfigFile.SERVER_URL + "get_daily_xp.jsp", form);
		yield return wwwDaily;
			
		if (string.IsNullOrEmpty(wwwDaily.error)) {
			try {
				DailyXpReply xpReply = JsonMapper.ToObject<DailyXpReply>(wwwDaily.text);
				if (string.IsNullOrEmpty(xpReply.Error)) {
					PlayerPrefsWrapper.SetInt("RewardDays", xpReply.RewardDays);
					PlayerPrefsWrapper.SetInt("ConsecutiveDays", xpReply.ConsecutiveDays);
				
					if (RewardMeter.instance != null) {
						RewardMeter.instance.Refresh();
					}
				}
			} catch (System.Exception exception) {
				Debug.LogException(exception);
			}
		} else {
			Debug.LogError(wwwDaily.error);
		}
		
		// Fixed two-second pause between the two requests.
		yield return new WaitForSeconds(2);
		
		
		form = new WWWForm();
		
		form.AddField("version", 2);			
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundleVersion", GameConfig.bundleVersion);
		form.AddField("bundleVersionCode", GameConfig.androidBundleVersionCode);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.InAppVerificationServer + "get_rewards.jsp", form);
		
		yield return www;
		
		// When the request fails, the check button keeps its current state.
		if (www != null && !string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
			
			if (clickedByUser)
				GuiManager.ShowFailedToGetRewards(this.gameObject);
		} else {
			try {
				string result = www.text;
				
				RewardsReplay rewardsReplay = JsonMapper.ToObject<RewardsReplay>(result);
				
				if (string.IsNullOrEmpty(rewardsReplay.Error)) {
					// An empty or missing WinRewards list hides the check button, since there is
					// nothing to claim.
					if (rewardsReplay == null || rewardsReplay.WinRewards == null || rewardsReplay.WinRewards.Count == 0) {
						Debug.LogWarning("No claim ");
		
						checkRewardsButton.SetActive(false);
					}else {

						// Trims owned entries only from the front of the first reward's list.
						// Example: ["carA","carB","carC"] with carA unlocked and carB locked
						// removes carA and stops at carB, leaving ["carB","carC"]. If every entry
						// is owned, the list ends up empty, but the reward is still shown.
						while (rewardsReplay.WinRewards[0].Rewards.Count > 0) {
							string rewardFirst = rewardsReplay.WinRewards[0].Rewards[0];
							bool iHave = IHaveCar(rewardFirst);
							
							if (iHave) {
								rewardsReplay.WinRewards[0].Rewards.RemoveAt(0);
							}else break;
						}
						
						if (rewardsReplay.WinRewards != null && rewardsReplay.WinRewards.Count > 0) {
							ShowClaim(GroupRewards(rewardsReplay.WinRewards), unlockToggleButton, carsGrid);	
						}
					}
				}else {
					Debug.LogError("RewardsReplay error " + rewardsReplay.Error);
				}
			} catch (System.Exception exception) {
				Debug.LogException(exception);
			}
		}
		
		yield break;
	}

	/// <summary>
	/// Each reward becomes its own group, except club rewards with exactly one entry containing the
	/// nos, smoke or effect keyword. Those merge into one group per keyword and sum their
	/// quantities. Groups keep the order in which they first appear.
	/// </summary>
	private List<MergedReward> GroupRewards(List<Reward> rewardsBeforeMerge) {
		List<MergedReward> rewardsMerge = new List<MergedReward>();
		
		for (int i = 0; i < rewardsBeforeMerge.Count; i++) {
			Reward rw = rewardsBeforeMerge[i];
			MergedReward mReward = new MergedReward();
			
			if (rw.Type.Equals("ClubOwn") || rw.Type.Equals("ClubMemberXP") || rw.Type.Equals("ClubMemberDaily")|| rw.Type.Equals("ClubEvent")) {
				
				// Group keys get a "dws_" prefix only for the com.norvotor.driftwars bundle.
				if (rw.Rewards.Count == 1) {
					
					string nos_str = "nos";
					if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
						nos_str = "dws_nos";
					
					string smoke_str = "smoke";
					if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
						smoke_str = "dws_smoke";
					
					string effect_str = "effect";
					if(GameConfig.bundleIdentifier == "com.norvotor.driftwars")
						effect_str = "dws_effect";

					// Shields the underscore in a "DWS_" prefix from the split. Example:
					// "DWS_NOS_5" becomes "|||NOS_5", splits into ["|||NOS","5"], and split[0] is
					// restored to "DWS_NOS". The quantity is then split[1] = "5".
					string rr = rw.Rewards[0].Replace("DWS_","|||");
					string[] split = rr.Split ('_');

					if(split != null && split.Length > 0)
					{
						split[0] = split[0].Replace("|||","DWS_");
					}
					
					// The match runs on the lowercased string, so "DWS_NOS_5" contains "dws_nos".
					// A non-numeric or missing split[1] makes int.Parse throw, which aborts the
					// whole display in getMyRewards' catch.
					if (rw.Rewards[0].ToLower().Contains(nos_str)) {
						
						// The first matching reward creates the group; later ones append to it and
						// add to its count.
						MergedReward mergedReward = rewardsMerge.Find (x => x.type == nos_str);
						
						if (mergedReward != null ) {
							mergedReward.Merged.Add(rw);
							mergedReward.count +=  int.Parse (split[1]);
						}else {
							mReward.type = nos_str;
							mReward.Merged.Add(rw);
							rewardsMerge.Add(mReward);
							mReward.count +=  int.Parse (split[1]);
						}
					}else if (rw.Rewards[0].ToLower().Contains(smoke_str)) {
						
						MergedReward mergedReward = rewardsMerge.Find (x => x.type == smoke_str);
						if (mergedReward != null) {
							mergedReward.Merged.Add(rw);
							mergedReward.count +=  int.Parse (split[1]);
						}else {
							mReward.type = smoke_str;
							mReward.Merged.Add(rw);
							rewardsMerge.Add(mReward);
							mReward.count +=  int.Parse (split[1]);
						}
					}else if (rw.Rewards[0].ToLower().Contains(effect_str)) {
						
						MergedReward mergedReward = rewardsMerge.Find (x => x.type == effect_str);
						if (mergedReward != null) {
							mergedReward.Merged.Add(rw);
							mergedReward.count +=  int.Parse (split[1]);
						}else {
							mReward.type = effect_str;
							mReward.Merged.Add(rw);
							rewardsMerge.Add(mReward);
							mReward.count +=  int.Parse (split[1]);
						}
					}else {
						// A single-entry club reward with none of the keywords gets its own group,
						// keyed by its Type.
						mReward.type = rw.Type;
						mReward.Merged.Add(rw);
						rewardsMerge.Add(mReward);
					}
					
					continue;
				}
			}
			
			mReward.type = rw.Type;
			mReward.Merged.Add(rw);
			rewardsMerge.Add(mReward);
		}

		return rewardsMerge;
	}

	/// <summary>
	/// Compares against CarInformations in the loaded scene, ignoring case; true when the car's
	/// "_locked_status" pref reads "false" (unlocked), and false if no car matches.
	/// </summary>
	private bool IHaveCar(string carId) {
		// Searches every CarInformations in the scene on each call, and getMyRewards calls it once
		// per loop step.
		CarInformations [] cars = GameObject.FindObjectsOfType<CarInformations>();
		for (int i = 0; i < cars.Length; i++) {
			if (cars[i].carID.ToLower() == carId.ToLower()) {
				return PlayerPrefsWrapper.GetString(cars[i].carName + "_locked_status", "true") == "false";
			}
		}
		
		return false;
	}
	/// <summary>
	/// Static, so it can be called without a RewardsChecker reference. An empty list hides the
	/// check button on whichever RewardsChecker is found in the scene. Otherwise it opens the claim
	/// GUI, assigning the grid and toggle before Initialize.
	/// </summary>
	public static void ShowClaim( List<MergedReward> rewards, ToggleUnlockButton toggle, UIGridSelected carsGrid ) {
		if( rewards == null || rewards.Count == 0 ){
			RewardsChecker rewardsChecker = GameObject.FindObjectOfType<RewardsChecker>();
			
			if( rewardsChecker != null )
				rewardsChecker.checkRewardsButton.SetActive(false);
			return;
		}
			
		RewardClaimGui rewardsClaim = GuiManager.ShowRewardClaim(rewards);
		rewardsClaim.carsGrid = carsGrid;
		rewardsClaim.unlockToggleButton = toggle;
		rewardsClaim.Initialize();
		
		// Only the Type of the first Reward in the first group picks the background texture; an
		// unknown Type leaves the texture unchanged.
		if (rewards[0].Merged[0].Type.Equals("Daily")){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/earn_car");
		}else if (rewards[0].Merged[0].Type.Equals("Weekly")){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/earn_Smoke");
		}else if (rewards[0].Merged[0].Type.Equals("AdWatch")){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/earn_nos");
		}else if (rewards[0].Merged[0].Type.Equals("Score")){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/loadingcomp1");
		}else if (rewards[0].Merged[0].Type.Equals("ClubOwn") || rewards[0].Merged[0].Type.Equals("ClubMemberXP") || rewards[0].Merged[0].Type.Equals("ClubMemberDaily")|| rewards[0].Merged[0].Type.Equals("ClubEvent")){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/club_reward");
		}else if( rewards[0].Merged[0].Type.Equals("FreeReward") ){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/pw_earn_car");
		}else if( rewards[0].Merged[0].Type.Equals("FreeReward2") ){
			rewardsClaim.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/td_earn_car");
		}
	} 
	
	void CheckMyRewards(){
		// Stops any running fetch started by name before starting a new one, so two fetches never
		// overlap here.
		checkRewardsButton.SetActive(false);
		StopCoroutine("getMyRewards");
		StartCoroutine("getMyRewards", true);
	}
	
	void OnOK(){
		
		// Shows the check button again.
		checkRewardsButton.SetActive(true);
	}
}
