using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One entry of the inbox server's friend list: a friend, a friend request to answer
/// (isRequest) or a blocked user (isBlocked), with unread counts and what the rows download.
/// </summary>
public class IMResponeFriend
{
	public string friendID;
	public string name;
	public bool isOnline;
	public bool isRequest;
	public bool isBlocked;
	public bool isMute;
	public int UnReadMessageCount;
	public int UnReadWarningCount;
	/// <summary>Time (ms) of the newest message; a chat is deleted up to it.</summary>
	public string lastNewMsgTime;

	public string country;
	public bool flagDownloaded;
	public Texture2D image;
	public bool imageDownloading;
	public bool imageDownloaded;
	public ProfileInfo pInfo;
	public bool downloadingProfile;

	/// <summary>Downloads the friend's profile (profile_info.jsp) into pInfo, then calls onDone.</summary>
	public IEnumerator getProfileInfo(Action<IMResponeFriend> onDone)
	{
		downloadingProfile = true;
		WWWForm form = new WWWForm();
		form.AddField("userID", friendID);
		WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "profile_info.jsp", form);
		yield return w;
		downloadingProfile = false;
		if (!string.IsNullOrEmpty(w.error))
		{
			Debug.LogError("profile_info error for " + friendID + " : " + w.error);
			yield break;
		}
		ProfileInfo info = LitJson.JsonMapper.ToObject<ProfileInfo>(w.text);
		if (!string.IsNullOrEmpty(info.error))
		{
			Debug.LogError("profile_info error for " + friendID + " : " + info.error);
			yield break;
		}
		info.userId = friendID;
		pInfo = info;
		if (onDone != null)
			onDone(this);
	}
}
