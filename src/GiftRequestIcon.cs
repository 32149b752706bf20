/*
 * A list row for one gift request, showing the other party's name, the car, a status icon, the
 * time since sending and the other party's avatar, with accept and reject buttons for pending
 * received gifts. Setup binds a GiftRequest and starts a two-step download: player info from the
 * server for the avatar URL, then the image itself. The image is cached on the GiftRequest, so a
 * later binding reuses it. The gift's imageDownloading and imageDownloaded flags coordinate this
 * across enabling, disabling and rebinding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GiftRequestIcon : BetterListItem {
	
	public UILabel nameLabel;	
	public UITexture avatar;
	
	public CarButton carIcon;
	public UILabel timeLabel;
	
	public UITextureDynamic status;
	
	public GameObject acceptButton;
	public GameObject rejectButton;
		
	public GiftRequest gift;
	
	static Material defaultAvatar;	
	
	private string pendingImage = "gift_pending_icon";
	private string acceptedImage = "gift_accepted_icon"; 
	private string refusedImage = "gift_refused_icon";
	private string expiredImage = "gift_expired_icon";
	private string ownedImage = "gift_owned_icon";
	
	int index = -1;
	protected void Awake(){		
		base.Awake();
		// The first row's material is captured in a static field and used as the fallback for
		// every row without an avatar.
		if(defaultAvatar == null){
			defaultAvatar = avatar.material;
		}
	}
	
	protected void OnEnable(){
		
		// Disabling the object stops its coroutines, so an unfinished download flag is reset here
		// and in OnDisable to let the next Setup start the download again.
		if(gift != null && gift.imageDownloading && !gift.imageDownloaded)
			gift.imageDownloading = false;
		
		if(gift!=null && gift.imageDownloaded){			
			SetAvatar (gift.image);
		}
	}
	
	protected void OnDisable(){
		
		if(gift != null && gift.imageDownloading && !gift.imageDownloaded)
			gift.imageDownloading = false;
	}
	
	public void Setup(GiftRequest giftRequest, int itemIndex){
		
		if(!inited) Awake();
		
		gift = giftRequest;
		index = itemIndex;
		
		if(gift != null){
			transform.localScale = targetScale;
			
			// Received gifts show the sender; sent gifts show the recipient.
			if(giftRequest.isReceived)
				nameLabel.text = giftRequest.fromName;
			else nameLabel.text = giftRequest.toName;
			
			carIcon.SetCar(giftRequest.productID);		
			
			switch((GiftStatus) giftRequest.status){
			case GiftStatus.STATUS_ACCEPTED:
				status.File = acceptedImage;
				break;
			case GiftStatus.STATUS_EXPIRED:
				status.File = expiredImage;
				break;
			case GiftStatus.STATUS_OWNED:
				status.File = ownedImage;
				break;
			case GiftStatus.STATUS_PENDING:
				status.File = pendingImage;
				break;
			case GiftStatus.STATUS_REFUSED:
				status.File = refusedImage;
				break;
			}
			
			// A server time of 0 is treated as unknown and leaves the time label blank.
			long timeInSecond = NetworkLobby.ServerTimeSeconds;
			if(timeInSecond == 0){
				timeLabel.text = string.Empty;
			}else {
				// The send time is in milliseconds, and integer division turns it into seconds to
				// compare with server time.
				long sent = giftRequest.timeInLong / 1000L;
				
				string timeAgo = time_elapsed_string(sent, timeInSecond);
				
				if(timeAgo.Length > 0){
					timeLabel.mFixArabic = false;
					timeLabel.text = timeAgo;
				}else {
					timeLabel.mFixArabic = false;
					LocalizeContainer container = timeLabel.GetComponent<LocalizeContainer>();
					if(container)
						timeLabel.text = container.DefaultValue ();
					else timeLabel.text = "Now";
				}
			}
			
			// Only one download runs per gift; a second row bound to the same gift shows the
			// cached image, or the default until the image arrives.
			if(!gift.imageDownloading){
				SetAvatar(null);
				StartCoroutine(LoadMemberImageUrl(gift));
			} else{
				if(gift.imageDownloaded){
					SetAvatar (gift.image);
				} else{
					SetAvatar(null);
				}
			}
			
			// Accept and reject are offered only for gifts that were received and are still
			// pending.
			bool isPendingReceived = gift.isReceived && gift.status == (int) GiftStatus.STATUS_PENDING;
			
			acceptButton.SetActive(isPendingReceived);
			rejectButton.SetActive(isPendingReceived);
			
		} else{
			// A null gift collapses the row's vertical scale to zero and keeps its other axes.
			transform.localScale = new Vector3(transform.localScale.x, 0.0f, transform.localScale.z);
		}
	}	
	
	void OnAccept(){
		
		if(!NetworkChecker.CheckInternetConnection())
			return;
		
		if(GiftingPage.Instance != null){
			// Both buttons send the gift id with a response code to the gifting page, and do
			// nothing when there is no connection.
			GiftingPage.Instance.ClaimGift(gift.id , (int) IMResponseButton.ACCEPT);
		}
	}
	
	void OnDelete(){
		
		if(!NetworkChecker.CheckInternetConnection())
			return;
		
		if(GiftingPage.Instance != null){
			GiftingPage.Instance.ClaimGift(gift.id , (int) IMResponseButton.DELETE);
		}
	}

	IEnumerator LoadMemberImageUrl(GiftRequest f){
		f.imageDownloading = true;
		WWWForm form = new WWWForm ();		
		// The avatar is looked up for the other party: the sender of a received gift, or the
		// recipient of a sent one.
		if(f.isReceived)
			form.AddField("userID", f.from);
		else form.AddField ("userID", f.to);
		
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		WWW www = RequestManager.Get (ConfigFile.SERVER_URL + "get_player_info.jsp", form);		
		
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			try{
				PlayerInfoReply onlineUser = JsonMapper.ToObject<PlayerInfoReply>(www.text);
				if(string.IsNullOrEmpty(onlineUser.error)){				
					StartCoroutine(LoadMemberImage(f, onlineUser.avatar_url));
				}
			} catch(JsonException ex){
				Debug.LogError("parse error " + ex.Message + " : " + www.text);
			}
		} 
	}
	
	IEnumerator LoadMemberImage(GiftRequest mem, string image_url){
		Debug.Log ("LoadMemberImage:" + image_url);
		
		if(string.IsNullOrEmpty(image_url)){
			yield break;
		}
		
		WWW www = RequestManager.Get(image_url);		
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			// The row may have been rebound to another gift during the download, so the avatar is
			// shown only if the gift still matches, while the image is cached on the gift either
			// way.
			if(mem == gift){
				SetAvatar(www.texture);
			}
			mem.image = www.texture;
			mem.imageDownloaded = true;
		}
	}
	
	void SetAvatar(Texture2D texture){
		
		if(texture != null){
			// A new material is created for each avatar so that rows with different textures do
			// not share one.
			Material mat = new Material (Shader.Find ("Unlit/Transparent Colored"));
			mat.mainTexture = texture;
			avatar.material = mat;
		} else {
			avatar.material = defaultAvatar;			
		}
	}
	
	
	
	private string time_elapsed_string(long seconds, long serverTime) {
		long time_difference = (serverTime - seconds);
		
		if(time_difference < 1) return string.Empty;
		
		long[] lengths = { 31104000, 2592000, 86400, 3600, 60, 1 }; // year, month, day, hour, minute,  second
		string[] representation = {"Y", "M", "D", "h", "m", "s"};
		
		if(time_difference < 60) return string.Empty;
		
		// Integer division picks the largest unit that fits. A difference of 7200 seconds gives 0
		// years, months and days, then 2 hours, returning "2 h"; differences under 60 have already
		// returned empty.
		for (int i = 0; i < lengths.Length; i++) {
			float number_of = (time_difference / lengths[i]);
			
			if ( number_of >= 1) {
				int val = Mathf.RoundToInt(number_of);
				return val  + " " + representation[i];
			}
		}
		
		return " not sure ";
	}
	
}
