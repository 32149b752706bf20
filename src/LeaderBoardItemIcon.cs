/*
 * Shows a leaderboard entry's avatar and flag textures, sharing avatars through
 * lview.avatarImages, keyed by utiles.GetFirstPartId of a profile id. LoadAvatarFor uses a cached
 * texture when there is one. Otherwise it caches the default face as a placeholder, fetches the
 * player's info, downloads its avatar_url and applies the texture. A static list of live instances
 * lets a finished download reach whichever icon shows that profile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LeaderBoardItemIcon : MonoBehaviour {
	
	public GameObject avatar;
	public LeaderBoardView2 lview;
	public JoinWatchButton joinWatchButton;
	public string CurrentProfileId;
	UITexture uiTex;
	public UITexture flag;
	/// <summary>
	/// Both defaults are shared by all instances and loaded from Resources on first need.
	/// </summary>
	static Texture2D defaultFlag;
	static Texture2D defaultFace;
	public int imgsize = 100;

	/// <summary>
	/// Awake adds each instance here and OnDestroy removes it.
	/// </summary>
	public static List<LeaderBoardItemIcon> all = new List<LeaderBoardItemIcon>();

	void Awake () {
		all.Add(this);
		
		if (joinWatchButton) joinWatchButton.gameObject.SetActive(false);
	}

	void Start(){
		fillAvatar();
		fillFlag();
	}

	public void fillAvatar(){
		if (avatar == null) return;
		uiTex = avatar.GetComponent<UITexture>();
		if (uiTex == null) uiTex = avatar.AddComponent<UITexture>();
		// Each call creates a new material, which replaces the one used before.
		Material mat = new Material( Shader.Find("Unlit/Transparent Colored") );
		uiTex.material = mat;
		if(defaultFace == null) defaultFace = Resources.Load<Texture2D>("theme1/HD/Profile");
		uiTex.material.mainTexture = defaultFace;
	}
	
	public void fillFlag(){
		// The flag is chosen by ConfigFile.defaultFlag and loaded once, so every icon starts with
		// the same flag.
		if(defaultFlag == null) defaultFlag = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);
		flag = utiles.findChildByName<UITexture>(transform,"flag", false);
		Material mat = new Material( Shader.Find("Unlit/Transparent Colored") );
		mat.mainTexture = defaultFlag;
		flag.material=mat;
	}
	
	void OnDestroy(){
		all.Remove(this);
	}

	void OnSelectItem(){
	}

	void OnUnSelectItem(){
	}

	public void LoadAvatarFor(string profileId)
	{
		string fid = utiles.GetFirstPartId(profileId);
		if(lview.avatarImages.ContainsKey(fid))
		{
			Texture2D texture = lview.avatarImages[fid];
			// If this icon shows another profile, the texture goes to the first registered icon
			// that shows fid, if any.
			if(CurrentProfileId == fid ) SetAvatar(texture);
			else
			{
				LeaderBoardItemIcon icon = all.Find(x=>x.CurrentProfileId == fid);
				if (icon!=null) icon.SetAvatar(texture);
			}
		}
		else
		{
			// The placeholder marks fid as requested, so later calls use the cached branch and do
			// not start a second download.
			lview.avatarImages[fid] = defaultFace;
			StartCoroutine(LoadMemberImageUrl(profileId));
		}
	}

	IEnumerator LoadMemberImageUrl(string profileId)
	{
		if(defaultFace == null) defaultFace = Resources.Load<Texture2D>("theme1/HD/Profile");

		WWWForm form = new WWWForm();
		form.AddField("userID", profileId);
		form.AddField("bundle", GameConfig.bundleIdentifier);

		// Errors here are only logged, so the placeholder stays in place.
		WWW www = RequestManager.Get (ConfigFile.SERVER_URL + "get_player_info.jsp", form);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			PlayerInfoReply reply = JsonMapper.ToObject<PlayerInfoReply>(www.text);
				
			if (string.IsNullOrEmpty(reply.error))
			{
				LoadMemberImage(profileId, reply.avatar_url);
			}
			else
			{
				Debug.LogError(GameConfig.bundleIdentifier + ": " + reply.error + "->"+profileId);
			}
		}
		else
		{
			Debug.LogError(www.error);
		}
	}

	void onDownloadUrlDone(DownloadTask d)
	{
		string fid = (string)d.userData;
		string profileId = utiles.GetFirstPartId(fid);

		if (string.IsNullOrEmpty(d.error))
		{
			GoogleImage reply = JsonMapper.ToObject<GoogleImage>(d.text);
			imgsize = 32;
			reply.image.url = reply.image.url.Replace("sz=50", "sz="+imgsize.ToString());
			DownloadManager.Download(reply.image.url, profileId, onDownloadDone);
		}
	}

	void onDownloadDone(DownloadTask d)
	{
		if(string.IsNullOrEmpty(d.error))
		{
			if(d.texture != null)
			{
				string profileId = (string) d.userData;
				// Stored under the same key that LoadAvatarFor looks up.
				lview.avatarImages[profileId] = d.texture;

				if(CurrentProfileId == profileId ) SetAvatar(d.texture);
				else
				{
					LeaderBoardItemIcon icon = all.Find(x=>x.CurrentProfileId == profileId);
					if (icon!=null) icon.SetAvatar(d.texture);
				}
			}
			else
			{
				Debug.LogError("null texture");
			}
		}
		else
		{
			Debug.LogError(d.error);
		}
	}
	
	void LoadMemberImage(string profileId, string image_url){
		if (!string.IsNullOrEmpty(image_url))
		{
			string profileId2 = utiles.GetFirstPartId(profileId);
			
			// The shortened id is passed as userData, and onDownloadDone uses it as the cache key.
			DownloadManager.Download(image_url, profileId2, onDownloadDone);
		}
	}
	
	public void SetAvatar(Texture2D texture){
		if(texture != null)
		{
			// fillAvatar creates the texture component when SetAvatar runs before Start.
			if (uiTex==null) fillAvatar();
			uiTex.material.mainTexture = texture;
		}
		else
		{
			Debug.LogError("????");
		}
	}
}
