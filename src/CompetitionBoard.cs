/*
 * Shows one competition at a time: its banner images, a podium of up to three winners and a list
 * of leaderboard rows built as children of this transform. Start either shows a preset Current or
 * fetches the newest ID in AllCompetitionID. getCompetition posts a request, parses the reply into
 * Current and calls setInfo. setInfo restarts the coroutines, image loads and timer, and sets the
 * buttons and podium. refreshPlayers refills the rows and, while the competition has not ended,
 * fetches again every five seconds with id -1. Coroutines are started by name so
 * StopCoroutine("getCompetition") can cancel a pending fetch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompetitionBoard : MonoBehaviour
{
	/// <summary>
	/// One podium slot; defaultLabel is captured in Start from the label's initial text and
	/// restored while the competition is still running.
	/// </summary>
	[System.Serializable]
	public class Winner
	{
		public UITexture image;
		public UITextureDynamic flag;
		public UILabel label;
		public string defaultLabel;
	}
	public UILabel infoLabel;
	
	public UITexture competetionImage;
	public UITexture competetionBigImage;
	public Winner[] winners;
	public GameObject nextButton;
	public GameObject prevButton;
	public GameObject prizeButton;
	
	/// <summary>
	/// Cached reply for the newest competition; getCompetition reuses it instead of requesting, and
	/// replaces it whenever a fetched reply has the same ID.
	/// </summary>
	public CompetitionManager.Get_competition_2Reply Last;
	public CompetitionManager.Get_competition_2Reply Current;
	
	public GameObject leaderBoardItemIcon;
	public UIGridSelected grid;
	
	public UIDraggableCamera viewCamera;
	
	public UILabelDynamic rankLabel;
	public UILabelDynamic xpLabel;
	
	public Transform rootForBounds;
	
	public bool hideRows = false;
	
	/// <summary>
	/// Refills rows only when the value actually changes, so assigning the same value costs
	/// nothing.
	/// </summary>
	public bool HideRows{
		get{
			return hideRows;
		}
		set{
			if(hideRows != value){
				hideRows = value;
				DoFilling();
			}
		}
	}
	
	public int imgsize = 100;
	
	public List<int> AllCompetitionID = new List<int>(); 
	public Vector2 cellSize;
	public Vector3 scale = Vector3.one;
	
	public Color myColor = Color.green;
	public Color notPlayerItemColor = Color.white;
	
	private CompetitionManager compManager;
	public int rowsCount = 10;
	private LeaderBoardView2.LeaderboardType lType = LeaderBoardView2.LeaderboardType.Competition;
	
	
	
	/// <summary>
	/// The original shared materials; their textures serve as placeholders that are put back before
	/// each new image download.
	/// </summary>
	private Material oldWinnerMaterial;
	private Material oldCompetetionImageMaterial;
	private Material oldCompetetionBigImageMaterial;
	
	private bool downloading;
	private WWW www;


	public LeaderBoardView2.LeaderboardType LType{
		get{
			return lType;
		}
		set{
			if(lType != value){
				lType = value;
				DoFilling();
			}
		}
	}
	
	/// <summary>
	/// Each image gets its own copy of its material so assigning a downloaded texture does not
	/// change the shared material. The loop expects at least three winners, and AllCompetitionID
	/// must not be empty.
	/// </summary>
	void Start()
	{
		if(compManager == null)
		{
			compManager = FindObjectOfType(typeof(CompetitionManager)) as CompetitionManager;
		}
		
		oldWinnerMaterial = winners[0].image.material;
		for(int i=0;i<3;i++){
			winners[i].image.material = new Material(oldWinnerMaterial);
			winners[i].defaultLabel = winners[i].label.text;
		}
		
		oldCompetetionImageMaterial = competetionImage.material;
		competetionImage.material = new Material(competetionImage.material);
		
		oldCompetetionBigImageMaterial = competetionBigImage.material;
		competetionBigImage.material = new Material(competetionBigImage.material);
		
		refreshImages = true;
		if(Current != null){
			setInfo();
		}else{
			StartCoroutine("getCompetition",AllCompetitionID[AllCompetitionID.Count-1]);
		}
	}
	
	void clearInfo(){
		utiles.ClearChildren(transform);	
	}
	
	/// <summary>
	/// Called whenever Current changes; rows are cleared and every running coroutine is stopped
	/// before the refresh loop and image loads start again for the new data.
	/// </summary>
	void setInfo(){
		clearInfo();
		
		StopAllCoroutines();
		
		StartCoroutine("refreshPlayers"); 
		
		// refreshImages is false for the periodic refresh fetch, so banners are only reloaded when
		// the shown competition changes.
		if(refreshImages){
			
			competetionImage.material.mainTexture = oldCompetetionImageMaterial.mainTexture;
			if(!string.IsNullOrEmpty(Current.Detail.ImageURL)){
				StartCoroutine("loadImage",Current.Detail.ImageURL);
			}
			
			competetionBigImage.material.mainTexture = oldCompetetionBigImageMaterial.mainTexture;
			if(!string.IsNullOrEmpty(Current.Detail.ImageURL2)){
				StartCoroutine("loadBigImage",Current.Detail.ImageURL2);
			}
			
		}
		
		
		InvokeRepeating("updateCompetitionTime",1,1);
		
		
		
		if(Current == null){
			throw new System.Exception("Current is null ");
		}
		
		// Prev/next are hidden at the ends of AllCompetitionID, which matches the bounds checks in
		// the click handlers.
		if(Current.Detail.ID == AllCompetitionID[0]){
			prevButton.SetActive(false);
		}else{
			prevButton.SetActive(true);
		}
		
		if(Current.Detail.ID == AllCompetitionID[AllCompetitionID.Count-1]){
			nextButton.SetActive(false);
		}else{
			nextButton.SetActive(true);
		}
		
		
		// Now comparing greater than End means the competition has ended; only then is the podium
		// shown. With Top.Count 2, slots 0 and 1 are shown and slot 2 is hidden.
		if(Current.Now.CompareTo(Current.Detail.End) > 0){
			winners[0].image.transform.parent.parent.gameObject.SetActive(true);
			if(Current.Top.Count < 3){
				winners[2].image.transform.parent.gameObject.SetActive(false);
			}else{
				winners[2].image.transform.parent.gameObject.SetActive(true);
			}
			
			if(Current.Top.Count < 2){
				winners[1].image.transform.parent.gameObject.SetActive(false);
			}else{
				winners[1].image.transform.parent.gameObject.SetActive(true);
			}
			
			if(Current.Top.Count < 1){
				winners[0].image.transform.parent.gameObject.SetActive(false);
			}else{
				winners[0].image.transform.parent.gameObject.SetActive(true);
			}
			
			prizeButton.SetActive(false);
		}else{
			prizeButton.SetActive(true);
			winners[0].image.transform.parent.parent.gameObject.SetActive(false);
		}
		
		
		
		// A big image takes over the view, so the grid camera is turned off while it is shown.
		if(!string.IsNullOrEmpty(Current.Detail.ImageURL2)){
			competetionBigImage.gameObject.SetActive(true);
			grid.camera.enabled = false;
		}else{
			competetionBigImage.gameObject.SetActive(false);
			grid.camera.enabled = true;
		}
		
		// Only the first three entries of Top fill the podium; with five entries, count is 3.
		int count = Mathf.Min(Current.Top.Count,3);
		for(int i=0;i<count;i++){
			
			winners[i].image.material.mainTexture = oldWinnerMaterial.mainTexture;
			if(Current.Now.CompareTo(Current.Detail.End) > 0){
				StartCoroutine("loadWinnerImage",i);
			}else{
				winners[i].label.text = winners[i].defaultLabel;
			}
			
			string countrycode = ConfigFile.defaultFlag;
			
			if(!string.IsNullOrEmpty(Current.Top[i].country_code)){
				countrycode = Current.Top[i].country_code;
			}
			winners[i].flag.File = "flags/flag_"+countrycode;
		}
		
	}
	
	/// <summary>
	/// Set true before switching competitions and false by refreshPlayers, so setInfo knows whether
	/// to reload banner images.
	/// </summary>
	bool refreshImages = true;
	
	/// <summary>
	/// Fills rows immediately, then stops once the competition has ended; otherwise it waits five
	/// seconds, cancels any pending fetch and waits for a fresh fetch of the current competition
	/// (id -1).
	/// </summary>
	IEnumerator refreshPlayers(){
		while(true){
			DoFilling();
			
			if(Current.Now.CompareTo(Current.Detail.End) > 0){
				break;
			}
			
			yield return new WaitForSeconds(5); 
			StopCoroutine("getCompetition");
			refreshImages = false;
			yield return StartCoroutine("getCompetition",-1);
		}
	}
	
	/// <summary>
	/// id indexes both Current.Top and winners; the name is set before the avatar download so the
	/// label appears even if that download fails.
	/// </summary>
	IEnumerator loadWinnerImage(int id){
		
		CompetitionManager.GetScorePlayer3 player = Current.Top[id];
		string name = player.name;
		
		winners[id].label.text = name;
		
		if(!string.IsNullOrEmpty(player.image_url)){
			WWW www = RequestManager.Get(player.image_url);
			
			yield return www;
			if(string.IsNullOrEmpty(www.error)){
				winners[id].image.material.mainTexture = www.texture;
			}else{
				Debug.LogError(www.error);
			}
		}
	}
	
	/// <summary>
	/// Runs every second via InvokeRepeating; while running, it mirrors the countdown text kept by
	/// the CompetitionManager.
	/// </summary>
	void updateCompetitionTime(){
		
		if(Current.Now.CompareTo(Current.Detail.End) > 0){
			infoLabel.text = "Finished";
		}else{
			infoLabel.text = compManager.infoLabel.text;
		}
	}
	
	IEnumerator loadBigImage(string url){
		if(!string.IsNullOrEmpty(url)) {
				WWW www = RequestManager.Get(url);
				yield return www;
				if(www != null && www.isDone && string.IsNullOrEmpty(www.error)){
					if(www.texture != null){
						competetionBigImage.gameObject.SetActive(true);
						competetionBigImage.material.mainTexture = www.texture;
					}
				}else{
					Debug.LogError("Error loading competetion image: "+www.error);
				}
			
		}
	}
	
	IEnumerator loadImage(string url){
		if(!string.IsNullOrEmpty(url)) {
			WWW www = RequestManager.Get(url); 
				yield return www;
				if(www != null && www.isDone && string.IsNullOrEmpty(www.error)){
					if(www.texture != null){
						competetionImage.gameObject.SetActive(true);
						competetionImage.material.mainTexture = www.texture;
					}
				}else{
					Debug.LogError("Error loading competetion image: "+www.error);
				}
			
		}
	}
	
	/// <summary>
	/// Does nothing until the manager exists and server time is fetched. Each row eases toward a
	/// stacked slot: child i targets (-i*cellSize.x, -i*cellSize.y, 0), moving at most
	/// Time.deltaTime units per frame. With cellSize (0,40), child 2 settles at y = -80.
	/// </summary>
	void Update()
	{
		if (compManager == null || !CompetitionManager.serverTimeFetched)
			return;
		
		for (int i = 0; i < transform.childCount; i++)
		{
			
			GameObject go = transform.GetChild(i).gameObject;
			
			Vector3 pos = Vector3.zero;
			
			pos.x -= i * cellSize.x;
			pos.y -= i * cellSize.y;

			go.transform.localPosition = Vector3.MoveTowards(go.transform.localPosition, pos, Time.deltaTime);
			
			UIDragCamera uidc = go.GetComponent<UIDragCamera>();
			if(uidc){
			
				uidc.draggableCamera = viewCamera;
				uidc.draggableCamera.rootForBounds = rootForBounds;
			}
		}
	}
	
	void OnEnable()
	{
	}

	/// <summary>
	/// Stops the refresh loop, downloads and the timer so none keep running on an inactive board.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
		CancelInvoke();
	}

	/// <summary>
	/// Any exception while filling is caught and logged, leaving rows partly updated.
	/// </summary>
	void DoFilling()
	{		
		leaderBoardDifficultyButton2.DoSelect();
		
		try
		{
			int rank = Current.Rank;
			int score = Current.Score;
			int win = 0;
			string myID = ConfigFile.UserId;
			
			if(rankLabel){
				rankLabel.TextKey = string.Format("{0}{1}",string.Empty,rank);
				rankLabel.color = myColor;
				compManager.rankLabel.text = "Rank: "+rank;
			}
			if(xpLabel){
				xpLabel.TextKey = string.Format("{0}{1}",string.Empty,score);
				xpLabel.color = myColor;
			}
			
			// Rank and score labels are still updated before rows are cleared.
			if (hideRows){
				utiles.ClearChildren(transform);
				return;
			}
			
			// Existing row icons are reused in order; new ones are instantiated only when they run
			// out, and leftovers are destroyed after the loop.
			List<LeaderBoardItemIcon> availableIcons = new List<LeaderBoardItemIcon>(GetComponentsInChildren<LeaderBoardItemIcon>());
				
			for (int i = 0; i < Current.Top.Count ; i++)
			{
							
				CompetitionManager.GetScorePlayer3 player = Current.Top[i];
				bool isPlayer = (myID == player.guid);
				// A rank of 0 is replaced by the player's position in Top; a player at index 4
				// gets rank 5.
				if(isPlayer && rank == 0){
					rank = i+1;
					rankLabel.TextKey = string.Format("{0}{1}",string.Empty,rank);
				}
				
				Vector3 offset = Vector3.zero;
				
				Vector3 localScale = leaderBoardItemIcon.transform.localScale;
				
				GameObject newObject = null;
				if (availableIcons.Count == 0)
				{
					newObject = (GameObject)Instantiate(leaderBoardItemIcon, offset, Quaternion.identity);
				}
				else
				{	newObject = availableIcons[0].gameObject;
				
					availableIcons.RemoveAt(0);
				}
				
				UILabel playerNameLabel = utiles.findChildByName<UILabel>(newObject, "scoreLabel", false);
				playerNameLabel.text = player.score.ToString();
				
				playerNameLabel.color = !isPlayer?notPlayerItemColor:myColor;
				
				playerNameLabel = utiles.findChildByName<UILabel>(newObject, "playerlabel", false);
				playerNameLabel.text = player.name;
				playerNameLabel.color = !isPlayer?notPlayerItemColor:myColor;
				
				playerNameLabel = utiles.findChildByName<UILabel>(newObject, "idLabel", false);
				playerNameLabel.text = (i + 1).ToString();
				playerNameLabel.color = !isPlayer?notPlayerItemColor:myColor;
				
				UITextureDynamic flag = utiles.findChildByName<UITextureDynamic>(newObject, "flag", false);
				flag.File = "flags/flag_"+ConfigFile.defaultFlag;
				if(!string.IsNullOrEmpty(player.country_code)){
					flag.File = "flags/flag_"+player.country_code;
				}
				
				newObject.name = "player_"+i;
				newObject.transform.parent = transform;
				// Rows start at the local origin; Update moves them into their stacked positions.
				newObject.transform.localPosition = offset;
				newObject.transform.localScale = localScale;
				
				UIPanel panel = newObject.GetComponent<UIPanel>();
				
				// Each row's own UIPanel is removed, leaving it drawn by the board's panel.
				if(panel){
					DestroyObject(panel);
				}
				
				UIDragCamera uidc = newObject.GetComponent<UIDragCamera>();
				if(uidc){
				
					uidc.draggableCamera = viewCamera;
					uidc.draggableCamera.rootForBounds = rootForBounds;
				}
			}
			
			while (availableIcons.Count > 0)
			{
				DestroyImmediate(availableIcons[0].gameObject, true);
				availableIcons.RemoveAt(0);
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("Unexpected answer from server!" + e.Message);
		}
	}
	
	/// <summary>
	/// Finds the shown ID in AllCompetitionID and fetches the following one; nothing happens at the
	/// last entry or when the ID is not in the list.
	/// </summary>
	void NextButtonClicked(){
		
		if(Current == null){
			return;
		}
		
		int no = Current.Detail.ID;
		
		for(int i=0;i<AllCompetitionID.Count;i++){
			if(AllCompetitionID[i] == no){
				if(i < (AllCompetitionID.Count-1)){
					refreshImages = true;
					StopCoroutine("getCompetition");
					StartCoroutine("getCompetition",AllCompetitionID[i+1]);	
				}
				break;
			}
		}
		
	}
	
	/// <summary>
	/// Same search as NextButtonClicked, fetching the preceding ID; nothing happens at index 0.
	/// </summary>
	void PrevButtonClicked(){
		if(Current == null){
			return;
		}
		
		int no = Current.Detail.ID;
		
		for(int i=0;i<AllCompetitionID.Count;i++){
			if(AllCompetitionID[i] == no){
				if(i > 0){
					refreshImages = true;
					StopCoroutine("getCompetition");
					StartCoroutine("getCompetition",AllCompetitionID[i-1]);	
				}
				break;
			}
		}
	}
	
	void onClickBigImage(){
		if(!string.IsNullOrEmpty(Current.Detail.CompetitionURL)){
			Application.OpenURL(Current.Detail.CompetitionURL);
		}	
	}
	
	/// <summary>
	/// Reward i goes to car slot i and extra slots are hidden; with three cars and two rewards, the
	/// third car is hidden.
	/// </summary>
	void ShowPrize(){
		
		GameObject go = Resources.Load<GameObject>("Prize&RulesCompetition");
		GameObject child = GameObject.Instantiate(go) as GameObject;
		
		PrizeRulesCompetition watch = child.GetComponent<PrizeRulesCompetition>();
		
		for(int i=0;i<watch.cars.Length;i++){
			if(i >= Current.Detail.Rewards.Count){
				watch.cars[i].gameObject.SetActive(false);
				continue;
			}
			watch.cars[i].CarId = Current.Detail.Rewards[i];
		}
	}
	
	
	void OnDestroy(){
		GuiManager.DestroyLastProgress();
	}
	
	
	/// <summary>
	/// The newest ID is served from Last when cached. Otherwise the form omits the id field for -1,
	/// so the server picks the competition. Only the first line of the response is parsed.
	/// Transport errors are only logged and leave downloading set. A reply with a non-empty Error
	/// is ignored, so the board keeps showing the previous Current.
	/// </summary>
	IEnumerator getCompetition(int id)
	{
		if(id == AllCompetitionID[AllCompetitionID.Count-1] && Last != null){
			Current = Last;
			setInfo();
		}else{
			downloading = true;
			WWWForm form = new WWWForm();
			form.AddField("list", 0);
			form.AddField("version", 2);
			if(id != -1){
				form.AddField("id", id);
			}
			form.AddField("userID", ConfigFile.UserId);
			form.AddField("accessToken", ConfigFile.UserToken);
			form.AddField("bundle",GameConfig.bundleIdentifier);
			
			WWW www = RequestManager.Get(ConfigFile.SERVER_URL + "get_competition_2.jsp",form);
			
			
			yield return www;
			
			if(!string.IsNullOrEmpty(www.error)){
				Debug.LogError(www.error);
			}else{
				
				downloading = false;
				
				CompetitionManager.Get_competition_2Reply reply = LitJson.JsonMapper.ToObject<CompetitionManager.Get_competition_2Reply>(www.text.Split('\n')[0]);
				
				if(string.IsNullOrEmpty(reply.Error)){
					Current = reply;
					
					if(Last != null && Current.Detail.ID == Last.Detail.ID){
						Last = Current;
					}
					
					setInfo();
				}
				
			}	
		}
	}
}
