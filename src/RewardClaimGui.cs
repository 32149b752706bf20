/*
 * Shows pending competition rewards one at a time, lets the player pick one of the offered
 * products on a row of car buttons, asks for confirmation, then posts the claim to the server and
 * adds any won currency to local player prefs. Initialize must run after Rewards and carsGrid are
 * set: it links each button to the grid, gathers CarInformations from the grid's children and
 * shows the first reward. The click handler opens a confirmation dialog; OnYes starts _claim,
 * while OnNo closes the dialog and allows another click. After a successful claim the reward
 * leaves Rewards, and RewardsChecker.ShowClaim is called for the rest, or the GUI is destroyed
 * once none remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class RewardClaimGui : MonoBehaviour                                                                             {
	/// <summary>
	/// Pending rewards still to be claimed; a claimed entry is removed here before the remaining
	/// list is passed to RewardsChecker.ShowClaim.
	/// </summary>
	public List<RewardsChecker.MergedReward> Rewards = new List<RewardsChecker.MergedReward>();

	private RewardsChecker.MergedReward currentReward;

	public UIGridSelected carsGrid;

	private int competitionId=0;

	public UITexture CompetitionImage;

	public UILabel CompetitionMessage;
	
	/// <summary>
	/// Buttons that display the products of the shown reward; the layout step in showClaim reads
	/// the first two, so at least two are needed.
	/// </summary>
	public List<CarButton> cars=new List<CarButton>();
	private List<CarInformations> carsInfo= new List<CarInformations>();
	private CarInformations selectedCar=null;
	private CarButton selectedButton=null;
	
	public int debugIndex;

    public ToggleUnlockButton unlockToggleButton;
	private RewardsChecker checker;
	private bool claimSucceed=false;
	private GameObject messageObject;
	
	/// <summary>
	/// Set by the first click and cleared only by OnNo, so only one confirmation dialog can be open
	/// at a time.
	/// </summary>
	private bool OnClick_clicked=false;

    void Awake()	{
		checker=FindObjectOfType<RewardsChecker>();
	}

	void Start ()	{
    }

	void OnDestroy()	{
		Debug.Log("Destroy  RewardClaimGui "+debugIndex);
		// The checker's button is shown again only when this GUI closes without a successful
		// claim.
		if (!claimSucceed) {
			checker.checkRewardsButton.SetActive(true);
        }
    }

	public void Initialize()	{
		int gui_ID=this.gameObject.GetInstanceID();
		if (gui_ID!=-1 && Rewards==null || Rewards.Count==0)	{
			Debug.LogError("No competitions wins");
			DestroyImmediate(this.gameObject);
			return;
		}
		
		for (int i=0;i<cars.Count;i++) {
			CarButton carb=cars[i].GetComponent<CarButton>();
			carb.grid=carsGrid;
		}
		
		for (int i=0;i<carsGrid.SortedChilds.Count;i++)	{
			CarInformations c = carsGrid.SortedChilds[i].GetComponent<CarInformations>();
			carsInfo.Add(c);
		}
		
		showClaim(Rewards[competitionId]);
		
	}
	
	/// <summary>
	/// Only Merged[0] supplies the image, message and product list shown, so every merged reward
	/// needs at least one entry.
	/// </summary>
	private void showClaim(RewardsChecker.MergedReward c)
	{
		currentReward=c;
		competitionId++;

		if (!string.IsNullOrEmpty(c.Merged[0].ImageURL)) {
					// Stopping by name cancels any download still running, so an older image
					// cannot replace the new one.
					StopCoroutine("loadImage");
					StartCoroutine("loadImage",c.Merged[0]);
		}
		
		this.CompetitionMessage.text = c.Merged[0].Message;

        int i = 0;

        // Buttons beyond the reward's product count are hidden; each visible button gets its
        // product and its index in Data.
        for (i = 0; i < cars.Count; i++) {
			if (i>=c.Merged[0].Rewards.Count) {
				cars[i].gameObject.SetActive(false);                
			}
			else {				
				cars[i].gameObject.SetActive(true);
				cars[i].SetCar(c.Merged[0].Rewards[i]);
				cars[i].Data=i;
				cars[i].setInfo();                
			}
		}
		
		for (i=0;i<cars.Count;i++) {
			if (i>=c.Merged[0].Rewards.Count) {
				cars[i].gameObject.SetActive(false);
			}
			else {				
				cars[i].gameObject.SetActive(true);
				cars[i].SetCar(c.Merged[0].Rewards[i]);
				cars[i].Data=i;
				cars[i].setInfo();					
			}
		}

		// Shifts the visible buttons right so they appear centred; with buttons at x=0 and x=200,
		// one product moves button 0 to x=200, and two products move both by 100, to x=100 and
		// x=300.
		if (c.Merged[0].Rewards.Count==1) {
			float distance=(cars[1].transform.localPosition-cars[0].transform.localPosition).magnitude;
			Vector3 newPosition=cars[0].transform.localPosition;
			newPosition.x+=distance;
			cars[0].transform.localPosition=newPosition;
		}
		else if (c.Merged[0].Rewards.Count==2) {
			float diff=(cars[1].transform.localPosition-cars[0].transform.localPosition).magnitude*0.5f;
			Vector3 newPosition=cars[0].transform.localPosition;
			newPosition.x+=diff;
			cars[0].transform.localPosition=newPosition;
			
			newPosition=cars[1].transform.localPosition;
			newPosition.x+=diff;
			cars[1].transform.localPosition=newPosition;
        }
		
	}
	   	
	private IEnumerator loadImage (RewardsChecker.Reward c)
	{
		// A copy of the material is taken so that setting its texture does not change other
		// widgets that use the same material.
		this.CompetitionImage.material = new Material(this.CompetitionImage.material);        
        // A texture from Resources is shown while the remote image downloads.
        this.CompetitionImage.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/test");
		
		WWW downloader=RequestManager.Get(c.ImageURL);
		yield return downloader;
		if (downloader!=null && downloader.isDone && string.IsNullOrEmpty(downloader.error))	{
			this.CompetitionImage.material.mainTexture=downloader.texture;			
		} else {
			Debug.LogError("Error loading competetion image: "+c.ImageURL+"   --> "+downloader.error);
		}
	}
	
	/// <summary>
	/// Linear search through carsInfo by car ID; returns -1 when no entry matches.
	/// </summary>
	int getIconIndex(string car)
	{
		for (int i=0;i<carsInfo.Count;i++) {
			if (carsInfo[i].carID==car) {
				return carsInfo[i].IconIndex;
			}
		}
		Debug.LogError("Can not find car "+car);
		return -1;
	}
	
	private void OnClick(object sender)	{
		if (OnClick_clicked)
			return;
		OnClick_clicked=true;
		Debug.Log("OnClick claim reward "+debugIndex);
		// The click is handled in a coroutine because it may have to wait for carsGrid to be
		// assigned.
		StopCoroutine("_onClick");
		StartCoroutine("_onClick",sender);
	}
	
	private IEnumerator _onClick(object sender)	{
		this.selectedButton=(CarButton)sender;
		// Polls every 0.2 seconds until a grid exists, then links the button to it if needed.
		while(this.carsGrid==null) {
			yield return new WaitForSeconds(0.2f);
		}
		if (this.selectedButton.grid==null)
			this.selectedButton.grid=this.carsGrid;
		this.selectedCar=this.selectedButton.getCarInfo();
		// The dialog text comes from the car's name when car info is found; otherwise, for a
		// single reward, from CarId with underscores replaced by spaces ("Red_Car" becomes "Red
		// Car"); otherwise from the first product's text before '_' plus the reward count
		// ("nos_50" with count 3 gives "nos 3").
		if (this.selectedCar) {
			this.selectedCar.Data=this.selectedButton.Data;
			Debug.Log("car "+this.selectedCar.carName+" selected ");
			messageObject=GuiManager.ShowItemClaimConfirmation(this.gameObject,this.selectedCar.carName);
		} 
		else if (currentReward.Merged.Count == 1)
        {
            string carName = this.selectedButton.CarId.Replace("_", " ");
            messageObject = GuiManager.ShowItemClaimConfirmation(this.gameObject, carName);
        }
		else 
			{
				string rewardType = currentReward.Merged[0].Rewards[0];
				string[] rt = rewardType.Split(new char[]{'_'});
				rewardType = rt[0] + " " + currentReward.count.ToString();
				messageObject=GuiManager.ShowItemClaimConfirmation(this.gameObject, rewardType );
			}
		GuiManager.SetGui(messageObject,"claim_reward");
	}
	
	private void OnSelect(object sender)	{
		StopCoroutine("_onSelect");
		StartCoroutine("_onSelect",sender);
	}
	
	/// <summary>
	/// Performs the same car lookup as the click handler but opens no dialog.
	/// </summary>
	private IEnumerator _onSelect(object sender)	{
		CarButton cb=(CarButton)sender;
		while(this.carsGrid==null) {
			yield return new WaitForSeconds(0.2f);
		}
		if (cb.grid==null)
			cb.grid=this.carsGrid;
		this.selectedCar=cb.getCarInfo();
		if (this.selectedCar) {
			this.selectedCar.Data=cb.Data;
			Debug.Log("car "+this.selectedCar.carName+" selected ");
		}
		
	}
	
	private void OnYes()	{
		Debug.Log("Destroy for ok Claim Confirm of "+debugIndex);
		Destroy(messageObject);
		StartCoroutine(_claim());
	}
	
	private void OnNo()	{
		OnClick_clicked=false;
		Debug.Log("Destroy Claim Confirm of "+debugIndex);
		Destroy(messageObject);
	}
	
	private IEnumerator _claim()	{
		
		Debug.Log(" do claim for"+selectedCar);
		long id=currentReward.Merged[0].ID;
		string productID=string.Empty;
		for (int i=0;i<currentReward.Merged[0].Rewards.Count;i++) {
			// Case-insensitive match against the selected button's CarId; productID stays empty
			// when nothing matches.
			if (currentReward.Merged[0].Rewards[i].ToLower()==this.selectedButton.CarId.ToLower())	{
				productID=currentReward.Merged[0].Rewards[i];
				break;
			}
		}
		WWWForm form=new WWWForm();
		form.AddField("userID",ConfigFile.UserId);
		form.AddField("accessToken",ConfigFile.UserToken);
		form.AddField("bundle",GameConfig.bundleIdentifier);
		// A merged reward sends all of its competition IDs and products at once; a single reward
		// sends just its ID and the matched product.
		if (currentReward.Merged.Count>1) {
			int[] ids=currentReward.GetIdsArray();
			string[] products=currentReward.GetProducts();
			form.AddField("competitionIDs",JsonMapper.ToJson(ids));
			form.AddField("products",JsonMapper.ToJson(products));			
		}
		else {
			form.AddField("competitionIDs",JsonMapper.ToJson(new int[]{(int)id}));
			form.AddField("products",JsonMapper.ToJson(new string[]{productID}));
		}
		
		form.AddField("version",2);
		WWW claimRequest=RequestManager.Get(ConfigFile.InAppVerificationServer+"claim_reward.jsp",form);
		
		yield return claimRequest;
		
		// On a transport error the failure message is shown on the checker's object and this GUI
		// is destroyed.
		if (!string.IsNullOrEmpty(claimRequest.error)) {
			Debug.LogError(claimRequest.error);
			GuiManager.ShowClaimFailed(checker.gameObject);
			Destroy(this.gameObject);
		}
		else {
			// Only the first line of the response is parsed as the JSON reply.
			string[] res=claimRequest.text.Split(new char[]{'\n'});
			CompetitionClaimReplay replay=JsonMapper.ToObject<CompetitionClaimReplay>(res[0]);
			// An empty reply or one with an Error ends the claim without destroying this GUI.
			if (replay==null) {
				Debug.LogError("empty replay");
				GuiManager.ShowClaimFailed(checker.gameObject);
				yield break;
			}
			if (!string.IsNullOrEmpty(replay.Error)) {
				Debug.LogError(replay.Error);
				GuiManager.ShowClaimFailed(checker.gameObject);
				yield break;
			}

			string nosCurrency = "nos";
			// For one specific bundle identifier the currency names checked below carry a
			// different prefix.
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				nosCurrency = "dws_nos";

			string smokeCurrency = "smoke";
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				smokeCurrency = "dws_smoke";

			string effectCurrency = "effect";
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
				effectCurrency = "dws_effect";
			
			// A merged reward adds currentReward.count to the first currency whose name occurs in
			// its type, checked in the order nos, smoke, effect.
			if (currentReward.Merged.Count>1) {
				int val=currentReward.count;
				if (currentReward.type.ToLower().Contains(nosCurrency)) {
	                    int currentValue = PlayerPrefsWrapper.GetInt("Nos");
	                    PlayerPrefsWrapper.SetInt("Nos", currentValue + val);
				}
	            else if (currentReward.type.ToLower().Contains(smokeCurrency))
	            {
	                    int currentValue = PlayerPrefsWrapper.GetInt("SMOKE");
	                    PlayerPrefsWrapper.SetInt("SMOKE", currentValue + val);
	            }
	            else if (currentReward.type.ToLower().Contains(effectCurrency))
	            {
	                    int currentValue = PlayerPrefsWrapper.GetInt("EFFECT");
	                    PlayerPrefsWrapper.SetInt("EFFECT", currentValue + val);
	            }                                                                 
			}
			else {
                // The amount is read from the text after the first '_': "nos_50" adds 50 to "Nos",
                // and a product without '_' or with a non-numeric part adds nothing.
                string[] rt = productID.Split(new char[] {'_'});
                if (rt.Length > 1)
                {
                    int val;
                    if (int.TryParse(rt[1], out val))
                        {
                        if (productID.ToLower().Contains(nosCurrency)) {
                            int currentValue = PlayerPrefsWrapper.GetInt("Nos");
                            PlayerPrefsWrapper.SetInt("Nos", currentValue + val);
                        }
                        else if (productID.ToLower().Contains(smokeCurrency))
                        {
                            int currentValue = PlayerPrefsWrapper.GetInt("SMOKE");
                            PlayerPrefsWrapper.SetInt("SMOKE", currentValue + val);
                        }
                        else if (productID.ToLower().Contains(effectCurrency))
                        {
                            int currentValue = PlayerPrefsWrapper.GetInt("EFFECT");
                            PlayerPrefsWrapper.SetInt("EFFECT", currentValue + val);
                        }
                    }
                }
			}
			// Marks success so OnDestroy does not show the checker's button again.
			claimSucceed=true;
			Rewards.Remove(currentReward);
			if (Rewards.Count==0) {
				//hide Reward banner
				RewardsChecker checker=FindObjectOfType<RewardsChecker>();
				if (checker!=null) 
					checker.checkRewardsButton.SetActive(false);
				unlockToggleButton.GetCarsFromServer();
 
				Destroy(this.gameObject);
			} 
			else 	
						
				RewardsChecker.ShowClaim(Rewards,unlockToggleButton, this.carsGrid);
			
		}		
	}

	/// <summary>
	/// JSON reply of the claim request; a non-empty Error marks a failed claim.
	/// </summary>
	public class CompetitionClaimReplay
	{
		public string Message;
		public string Error;
	}
}
