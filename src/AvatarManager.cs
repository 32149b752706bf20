/*
 * Fetches, caches and uploads the signed-in player's avatar in three sizes. The static entry
 * points run coroutines on the instance stored in Awake, so Awake must run before any of them are
 * called. A lookup posts the user ID to the server, reads avatar_url from the JSON reply, and
 * passes a DownloadTask to DownloadImage, which adds a size parameter. Completed downloads reach
 * onDownloadDone, which fills the static cache.
 */
using UnityEngine;
using System.Collections;

public class AvatarManager : MonoBehaviour {

	public static AvatarManager Instance;
	public Texture2D defaultAvatar;

	//------ cache ------------------

	static public Texture2D myAvatarSmall;
	static public Texture2D myAvatarMedium;
	static public Texture2D myAvatarLarge;
	//-------------------------------

	public enum AvatarSize {
		Small,
		Medium,
		Large
	}

	public enum CallBacks {
		UploadSuccess = 1,
		UploadFailed,
	}

	public delegate void _OnAvatarChanged();
	public static _OnAvatarChanged OnAvatarChanged;

	/// <summary>
	/// Fills all three cached sizes with the default texture so that readers have a texture before
	/// any download finishes.
	/// </summary>
	void Awake () {
		Instance = this;
		myAvatarSmall = defaultAvatar;
		myAvatarMedium = defaultAvatar;
		myAvatarLarge = defaultAvatar;
	}
	
	void Start () {
		// On sign-in, OnLogInChanged fetches the avatar again. On sign-out, it resets the cache to
		// the default texture.
		NetworkChecker.SignInCallBack += OnLogInChanged;
		
		if(Social.localUser.authenticated)
		{
			GetAvatar(ConfigFile.UserId, AvatarSize.Small, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Medium, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Large, onDownloadDone);
		}
	}

	void OnDestroy()
	{

	}

	void OnLogInChanged()
	{
		if(Social.localUser.authenticated)
		{
			GetAvatar(ConfigFile.UserId, AvatarSize.Small, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Medium, onDownloadDone);
			GetAvatar(ConfigFile.UserId, AvatarSize.Large, onDownloadDone);
		}
		else
		{
			myAvatarSmall = defaultAvatar;
			myAvatarMedium = defaultAvatar;
			myAvatarLarge = defaultAvatar;
			SetAvatar(defaultAvatar);
		}
	}

	/// <summary>
	/// Raises OnAvatarChanged only when a handler is attached. The texture argument is not read
	/// here, so the cache fields must be set before this call.
	/// </summary>
	public void SetAvatar (Texture2D tex)
	{
		if (OnAvatarChanged != null)
			OnAvatarChanged();
	}

	public static void GetAvatar(string id, System.Action<DownloadTask> onDone)
	{
		Instance.StartCoroutine(Instance._GetAvatar(id, AvatarSize.Small, onDone));
	}

	public static void GetAvatar(string id, AvatarSize size, System.Action<DownloadTask> onDone)
	{
		Instance.StartCoroutine(Instance._GetAvatar(id, size, onDone));
	}

	IEnumerator _GetAvatar(string id, AvatarSize size, System.Action<DownloadTask> onDone)
	{
		string avatarID = id;
		// For any bundle other than the one compared here, the ID gets a suffix: id "42" with
		// bundle B becomes "42_#$_B". The task keeps the plain id so that onDownloadDone can match
		// it.
		if (GameConfig.bundleIdentifier != "com.sollanor.uaedrifting")
			avatarID += "_#$_" + GameConfig.bundleIdentifier;
		
		WWWForm form = new WWWForm();
		form.AddField("userID", avatarID);
		form.AddField("bundle", GameConfig.bundleIdentifier);	// bundle identifier
		WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
		yield return w;
		
		if(string.IsNullOrEmpty(w.error))
		{
			PlayerInfoReply result = LitJson.JsonMapper.ToObject<PlayerInfoReply>(w.text);
			// A transport error, a server error, or an avatar_url that is empty or the literal
			// "null" ends the coroutine without calling onDone.
			if(string.IsNullOrEmpty(result.error) && !string.IsNullOrEmpty(result.avatar_url) && result.avatar_url != "null")
			{
				DownloadTask ad = new DownloadTask();
				ad.id = id;
				ad.url = result.avatar_url;
				ad.userData = size;
				ad.onDone = onDone;
				AvatarManager.DownloadImage(ad);
			}
		}
	}

	/// <summary>
	/// Downloads the image.
	/// </summary>
	public static void DownloadImage(string url, System.Action<DownloadTask> onDone)
	{
		DownloadTask d = new DownloadTask();
		d.url = url;
		d.userData = AvatarSize.Small;
		d.onDone = onDone;
		
		DownloadImage(d);
	}
	
	/// <summary>
	/// Downloads the image.
	/// </summary>
	public static void DownloadImage(DownloadTask d)
	{
		if (string.IsNullOrEmpty(d.url))
			return;

		// userData must hold a boxed AvatarSize. Medium maps to 64 and Large to 128, and every
		// other value maps to 32. The suffix starts with '&', so it expects an existing query
		// string. d.url is changed in place, so reusing a task appends the suffix again.
		string sizeAppend = "&size=32";
		AvatarSize s = (AvatarSize)d.userData;
		if (s == AvatarSize.Medium) {
			sizeAppend = "&size=64";
		} else if (s == AvatarSize.Large) {
			sizeAppend = "&size=128";
		}

		d.url = d.url + sizeAppend;
		DownloadManager.MyDownload(d);
	}

	void onDownloadDone (DownloadTask d)
	{
		// Only the player's own avatar updates the cache, and unmatched sizes go to Small. Any
		// successful download, including another user's, still raises the change event.
		if (string.IsNullOrEmpty(d.error)) {
			if (d.id.Equals(ConfigFile.UserId)) {
				if ((int)d.userData == (int)AvatarSize.Medium) {
					myAvatarMedium = d.texture;
				} else if ((int)d.userData == (int)AvatarSize.Large) {
					myAvatarLarge = d.texture;
				} else {
					myAvatarSmall = d.texture;
				}
			}
			SetAvatar(d.texture);
		}
	}

	public static void UploadImage(Texture2D tex, System.Action<CallBacks> OnDone)
	{
		Instance.StartCoroutine(Instance._UploadImage(tex, OnDone));
	}

	IEnumerator _UploadImage(Texture2D tex, System.Action<CallBacks> OnDone)
	{
		// A zero-width texture fails at once, without contacting the server.
		if(tex.width < 1)
		{
			if(OnDone != null)
				OnDone(CallBacks.UploadFailed);
			
			yield break;
		}
		
		string url = ConfigFile.SERVER_URL + "post_avatar.jsp";
		
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("bundle", GameConfig.bundleIdentifier);	// bundle identifier
		form.AddBinaryData("image", tex.EncodeToJPG());
		WWW w = RequestManager.Get(url, form);
		yield return w;
		
		// No resized copies are made, so on success the uploaded texture fills all three cached
		// sizes.
		if(string.IsNullOrEmpty(w.error))
		{
			AvatarManager.myAvatarSmall = tex;
			AvatarManager.myAvatarMedium = tex;
			AvatarManager.myAvatarLarge = tex;
			SetAvatar(tex);
			if(OnDone != null)
				OnDone(CallBacks.UploadSuccess);
		}
		else
		{
			if(OnDone != null)
				OnDone(CallBacks.UploadFailed);
		}
	}
}
