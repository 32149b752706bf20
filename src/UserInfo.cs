using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using Prime31;
public class UserInfo : MonoBehaviour {
	public UITexture avatar;
	public UITexture clubImage;
	public UITextureDynamic favCarIcon;
	public UITextureDynamic favAreaIcon;
	public UITextureDynamic flag;
	public UILabel PlayerName;
	public UILabel overallRank;
	public UILabel countryRank;
	public UILabel currentXP;
	public UILabel joinDate;
	public UILabel lastOnline;
	public UILabel isOnline;
	public UILabel clubName;
	public UILabel clubRank;
	public UILabel clubMembersCount;
	public UILabel likesCount;
	public UILabel conesCount;
	public UILabel winloseRatio;
	public UILabel ratedGames;
	public UILabel averageRatings;
	public UILabel totalRatingCounts;
	public progressBarGUI winlooseProgress;
	public progressBarGUI ratingsProgress;
	public UILabel carsCount;
	public UILabel daysPlayed;
	public UILabel friendsCount;
	public GameObject club;
	public GameObject noClub;
	ProfileInfo profileInfo;
	public bool me;
	public GameObject TheCars;
	public GameObject badgesPanel;
	public GameObject adminInspectButton;
	string playerId;
	string playerName;
	static Material defaultAvatar;
	void Awake()
	{
		if (defaultAvatar == null)
			defaultAvatar = Resources.Load<Material>("theme1/HD/Profile1");
	}
	// Use this for initialization
	void Start ()
	{
		favAreaIcon.gameObject.SetActive(false);
		favCarIcon.gameObject.SetActive(false);
		overallRank.text = "...";
		countryRank.text = "...";
		currentXP.text = "...";
		LoadAvatar(null);
		if (me)
		{
			PlayerName.text = PlayerPrefsWrapper.GetString ("playerName", string.Empty);
			// load profile in any case
			LoadProfile(playerId);
			LoadAvatar(AvatarManager.myAvatarLarge);
		}
		if(adminInspectButton)
		{
			adminInspectButton.SetActive(!me && BadgesSystem.isAdmin);
		}
	}
	
	void OnEnable ()
	{
		ReviewSystem.OnPostReview += OnPostReviewDone;
		if(me)
		{
			if(profileInfo == null)
				LoadProfile(ConfigFile.UserId);
			if(profileInfo != null)
				Setup();
			EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
		}
	}
	void OnDisable ()
	{
		ReviewSystem.OnPostReview -= OnPostReviewDone;
		EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
	}
	public void LoadProfile(string userId)
	{
		playerId = userId;
		StartCoroutine(getProfileInfo(userId));
	}
	IEnumerator getProfileInfo( string userId)
	{
		GuiManager.ShowPleaseWait(gameObject);
		if(ConfigFile.UserId == userId && GameConfig.bundleIdentifier == "com.norvotor.driftwars")
		{
			userId += "_#$_com.norvotor.driftwars";
		}
		WWWForm form = new WWWForm();
		form.AddField("userID", userId);
		WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "profile_info.jsp", form);
		yield return w;
		if(w.error == null)
		{
			Debug.Log("profile_info for : " + userId + "---" + w.text);
			var info = LitJson.JsonMapper.ToObject<ProfileInfo>(w.text);
			if(string.IsNullOrEmpty(info.error))
			{
				profileInfo = info;
				profileInfo.userId = userId;
				Setup ();
			}
			else
			{
				Debug.LogError("getProfile info error : " + info.error);
			}
		}
		else
		{
			Debug.LogError("getProfile info error for user " + userId + " : " + w.error);
		}
		GuiManager.DestroyLastProgress();
	}
	void Setup ()
	{
		SetFavouriteCar(profileInfo.favourite_car);
		SetFavouriteArea(profileInfo.favourite_area);
		string overallRankStr = profileInfo.overall_rank.ToString();
		overallRank.GetComponent<UILabelAnimated>().Text = overallRankStr;
		countryRank.GetComponent<UILabelAnimated>().Text = profileInfo.country_rank.ToString();
		currentXP.GetComponent<UILabelAnimated>().Text = profileInfo.current_xp.ToString();
		likesCount.GetComponent<UILabelAnimated>().Text = profileInfo.like_count.ToString();
		conesCount.GetComponent<UILabelAnimated>().Text = profileInfo.multi_cones.ToString();
		
		UILabelRankScale scale = overallRank.GetComponent<UILabelRankScale>();
		if(scale != null)
		{
			scale.Refresh(overallRankStr.Length);
		}
		
		joinDate.text = utiles.UnixTimeStampToDateTime(long.Parse(profileInfo.join_date)).ToShortDateString();
		lastOnline.text = utiles.UnixTimeStampToDateTime(long.Parse(profileInfo.last_online)).ToShortDateString();
		lastOnline.enabled = !profileInfo.is_online;
		isOnline.enabled = profileInfo.is_online;
		noClub.SetActive (profileInfo.no_club);
		club.SetActive (!profileInfo.no_club);
		clubName.text = profileInfo.club_name;
		clubRank.text = profileInfo.club_rank.ToString();
		clubMembersCount.text = profileInfo.club_members_count.ToString();
		carsCount.text = profileInfo.cars_owned.ToString();
		daysPlayed.text = profileInfo.days_played.ToString();
		friendsCount.text = profileInfo.friends_count.ToString();
		int win = profileInfo.game_result[1];
		int lose = profileInfo.game_result[2];
		int totalRated = profileInfo.game_result [3];
		int quits = profileInfo.game_result [4];
		float wl = 0;
		int ratedGamesCount = win + lose;
		if(ratedGamesCount > 0)
		{
			wl = ((float)win / (float) (ratedGamesCount))* 100f;
		}
		winloseRatio.text =  mathUtiles.ToInt(wl) + " %";
		winlooseProgress.progress = Mathf.RoundToInt(wl);
		ratedGames.text = ratedGamesCount.ToString();
		float rate = (float)(profileInfo.rating / 5f) * 100f;
		ratingsProgress.progress = Mathf.RoundToInt(rate);
		averageRatings.text = profileInfo.rating.ToString("0.0");
		totalRatingCounts.text = profileInfo.rating_count.ToString();
		
		flag.File = "flags/flag_" + profileInfo.country;
		if(me)
		{
			LoadAvatar(AvatarManager.myAvatarLarge);
			// if we are in my profile, hide the badges panel
			if(badgesPanel)
			{
				badgesPanel.SetActive(false);
			}
		}
		else
		{
			PlayerName.text = profileInfo.name;
			AvatarManager.DownloadImage(new DownloadTask(){id = profileInfo.userId, url = profileInfo.avatar_url
					, userData = AvatarManager.AvatarSize.Large, onDone = OnDownloadDoneAvatar});
			// fill badges
			if(badgesPanel)
			{
				badgesPanel.SetActive(true);
				BadgeItem[] badges = badgesPanel.GetComponentsInChildren<BadgeItem>();
				if(profileInfo.badges != null && profileInfo.badges.Length > 0)
				{
					foreach(BadgeItem badge in badges)
					{
						badge.Setup(profileInfo.badges.Contains(badge.id));
					}
				}
			}
		}
		AvatarManager.DownloadImage(profileInfo.club_image_url, OnDownloadDoneClubImage);
	}
	private void OnDownloadDoneAvatar(DownloadTask d)
	{
		if(string.IsNullOrEmpty(d.error))
		{
			LoadAvatar(d.texture);
		}
		else
		{
			LoadAvatar(null);//download default one
		}
	}
	private void OnDownloadDoneClubImage(DownloadTask d)
	{
		if(string.IsNullOrEmpty(d.error))
		{
			LoadClubImage(d.texture);
		}
	}
	void OnPostReviewDone(PostReviewReply reply)
	{
		if(string.IsNullOrEmpty(reply.error))
		{
			float rate = (float)(reply.rating / 5f) * 100f;
			ratingsProgress.progress = Mathf.RoundToInt(rate);
			averageRatings.text = reply.rating.ToString("0.0");
			totalRatingCounts.text = reply.rating_count.ToString();
		}
	}
	void SetFavouriteCar (string carId)
	{
		CarInformations[] TheCarList = FindObjectsOfType<CarInformations>();
		if (TheCarList.Length == 0 && TheCars != null) 
			TheCarList = utiles.getAllComponents<CarInformations>(TheCars.transform);
		if (TheCarList.Length > 0)
		{
			CarInformations foundCar = TheCarList.ToList().Find(x => x.carModelHIAsset == carId || x.carModelLOWAsset == carId);
			if(foundCar != null)
			{
				favCarIcon.gameObject.SetActive(true);
				setUV(foundCar.IconIndex);
			}
		}
		else 
		{
			favCarIcon.File = "test";
		}
	}
	void SetFavouriteArea (string areaname)
	{
		if(string.IsNullOrEmpty(areaname))
		{
			favAreaIcon.File = "test";
		}
		else
		{
			favAreaIcon.File = TrackListData.GetDataOf(areaname).icon;
			favAreaIcon.gameObject.SetActive(true);
		}
	}
	void setUV (int index)
	{
		int tilex = index % 8;
		int tiley = 15 - index / 8;
		float smallsizex = 0.125f;
		float smallsizey = 0.0625f;
		favCarIcon.uv.Clear();
		favCarIcon.uv.Add(new Vector2(tilex * smallsizex + smallsizex, tiley * smallsizey + smallsizey));
		favCarIcon.uv.Add(new Vector2(tilex * smallsizex + smallsizex, tiley * smallsizey));
		favCarIcon.uv.Add(new Vector2(tilex * smallsizex, tiley * smallsizey));
		favCarIcon.uv.Add(new Vector2(tilex * smallsizex, tiley * smallsizey + smallsizey));
		favCarIcon.MarkAsChanged();
	}
	void LoadAvatar(Texture2D image)
	{
		if(avatar != null)
		{
			if(image != null)
			{
				Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
				mat.mainTexture = image;
				avatar.material = mat;
			}
			else
			{
				avatar.material = defaultAvatar;
			}
		}
	}
	void LoadClubImage(Texture2D image)
	{
		if(image.width < 1)
		   return;
		if(clubImage != null)
		{
			if(image != null)
			{
				Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
				mat.mainTexture = image;
				clubImage.material = mat;
			}
			else
			{
				clubImage.material = defaultAvatar;
			}
		}
	}
	void LoadReviews()
	{
	    if (PlayerConfig.reviewBan)
	    {
	        GuiManager.ShowReviewBan();
	        return;
	    }
		ReviewSystem.Instance.Load(playerId);
	}

	void EditPlayerName()
	{
		playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
		var popup = GuiManager.ShowEditPlayerName(gameObject, playerName);
		GuiManager.PushGui(popup, "ProfilePage");
	}
	void OnOKEditPlayerName(string name)
	{
		if(!string.IsNullOrEmpty(name))
		{
#if !UNITY_WEBPLAYER && !UNITY_IOS
			// if the user update the name, replace the social name there 
			if(Social.localUser != null)
			{
				PlayerPrefsWrapper.SetString("overrideSocialName", Social.localUser.userName);
			}
#endif
			PlayerPrefsWrapper.SetString("playerName", name);
			PlayerName.text = PlayerPrefsWrapper.GetString("playerName", string.Empty);
			PlayerPrefsWrapper.Save();
			GameData.UploadEmptyData();
			if(DriftClubManager.instance != null)
			{
				DriftClubManager.instance.ChangeName(name);
			}
		}
		else
		{
			PlayerName.text = playerName;//back to player name
		}
		if(GarageName.instance != null)
		{
			GarageName.instance.Refresh();
		}
	}
	void OnCancelEditPlayerName(string name)
	{

	}
	void OnInspectPlayer()
	{
		var page = GuiManager.PushGui("AdminPanel", "FriendsProfile");
		if(page != null)
		{
			var panel = page.GetComponent<AdminPanel>();
			panel.GetPlayerInfo(playerId);
		}
	}
	#region report player
	string reportText = string.Empty;
	public void DoReport()
	{
		reportText = string.Empty;
		GuiManager.PushGui(GuiManager.ShowReportPlayerText(gameObject), "FriendsProfile");
	}
	public void OnReportTextOk()
	{
		if(profileInfo != null)
		{
			if(!string.IsNullOrEmpty(reportText) && reportText.Trim().Length > 0)
			{
				DoReport(profileInfo.userId, reportText);
			}
			else
			{
				GuiManager.PushGui(GuiManager.ShowEnterTextToProceed(gameObject),"Messages/ReportPlayerText");
			}
		}
	}
	void OnEnterTextToProceedOk()
	{
		GuiManager.Pop();
	}
	public void OnReportTextCancel()
	{
		GuiManager.Pop();
	}
	public void OnReportText(MessageInput input)
	{
		reportText = input.Text;
	}
	void DoReport(string to , string comment)
	{
		StartCoroutine(_DoReport(to,comment));
	}
	IEnumerator _DoReport(string to, string comment)
	{
		if(!NetworkChecker.CheckInternetConnection())
		{
			GuiManager.DestroyLastProgress();
			GuiManager.ShowDriftClubIsNotAvailableInOffline();
			GuiManager.ClearGui();
			yield break;
		}
		GuiManager.ShowReportingPlayer(gameObject);
		var form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("token", ConfigFile.UserToken);
		form.AddField("name", PlayerPrefsWrapper.GetString("playerName", string.Empty));
		form.AddField("to", to);
		form.AddField("comment", comment);
		WWW w = RequestManager.Get("http://" + ConfigFile.REVIEW_DOMAIN + "/DubaiDriftReview/add_report.jsp", form);
		yield return w;
		GuiManager.DestroyLastProgress();
		if(string.IsNullOrEmpty(w.error))
		{
			var reply = LitJson.JsonMapper.ToObject<UserReportReply>(w.text);
			if(string.IsNullOrEmpty(reply.error))
			{
				GuiManager.ShowReportPlayerMessage(reply.message);
			}
			else
			{
				GuiManager.ShowReportPlayerMessage(reply.error);
			}
		}
		else
		{
			Debug.LogError(w.error);
		}
		
	}
	#endregion
	#region Upload Avatar
	
	#endregion
	private void OnUploadImage()
	{
		EtceteraAndroid.promptForPictureFromAlbum("albumImage.png");
	}
	Texture2D imageToBeUploaded;
	
	Vector2 imageSize = new Vector2(256, 256);
	public void imageLoaded(string imagePath)
	{
		if(string.IsNullOrEmpty(imagePath))
		{
			Debug.LogError("imagePath is null");
			return;
		}
		Debug.Log("albumChooserSucceededEvent: " + imagePath);
		var oldSize = EtceteraAndroid.getImageSizeAtPath(imagePath);
		Debug.Log("image size: " + oldSize);
		EtceteraAndroid.scaleImageAtPath(imagePath, imageSize.x / oldSize.x);
		
		var scaledImage = EtceteraAndroid.textureFromFileAtPath(imagePath);
		if(scaledImage != null)
		{
			imageToBeUploaded = scaledImage;
			GuiManager.ShowUploadImageMessage(gameObject, scaledImage);
		}
		else
		{
			Debug.LogError("EtceteraAndroid.textureFromFileAtPath : " + imagePath + " is null...");
		}

	}
	void _DoUploadOK()
	{
		if(imageToBeUploaded != null)
		{
			LoadAvatar(imageToBeUploaded);
			AvatarManager.UploadImage(imageToBeUploaded, UploadImageCallBack);
		}
	}
	void _DoUploadCancel()
	{
		imageToBeUploaded = null;
	}
	void UploadImageCallBack(AvatarManager.CallBacks code)
	{
		Debug.Log("UploadImageCallBack : " + code.ToString());
		imageToBeUploaded = null;
		if(code == AvatarManager.CallBacks.UploadFailed)
		{
			GuiManager.ShowServerNotRespondingTryLater(gameObject);
		}
	}
}
