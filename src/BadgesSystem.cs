/*
 * Fetches the player's badge list from the game server and sends back the badge they pin.
 * BadgesReply is the JSON shape of the fetch reply. BadgesSystem keeps a static Instance set in
 * Awake. Both requests run as coroutines that send the user id and bundle identifier through
 * RequestManager.Get. A successful fetch replaces ownedBadges, pinnedBadge and the static isAdmin
 * flag and then calls onSuccess, while transport or server errors are logged and passed to
 * onError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BadgesReply {
    public string[] badges;
    public string selectedBadge;
    /// <summary>
    /// Non-empty means the server refused the request, and the badge fields are then left unread.
    /// </summary>
    public string error;
}

public class BadgesSystem : MonoBehaviour {
    public static BadgesSystem Instance;
    
    public string pinnedBadge = string.Empty;
    
    public List<string> ownedBadges;

    /// <summary>
    /// Static so other code can read it without the instance; it is true only when the last
    /// successful load contained the exact string admin.
    /// </summary>
    public static bool isAdmin = false;
    
    void Awake()
    {
        Instance = this;
    }
    
	// Loads the player's badges once the inbox has signed in (LoadBadges waits for it).
	void Start () {
		LoadBadges();
	}

    public void LoadBadges(Action onSuccess = null, Action<string> onError = null)
    {
        StartCoroutine(_LoadBadges(onSuccess, onError));;
    }

    private IEnumerator _LoadBadges(Action onSuccess = null, Action<string> onError = null)
    {
        // Polls every 0.1 s only while an inbox manager exists and is not authenticated; with no
        // InboxManager the request goes out at once.
        while (InboxManager.instance != null && InboxManager.instance.authenticated == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("bundle", GameConfig.bundleIdentifier);

        WWW reply = RequestManager.Get(ConfigFile.SERVER_URL + "get_badge.jsp", form);
        yield return reply;

        if (string.IsNullOrEmpty(reply.error) == true)
        {
            Debug.Log("Badges reply : " + reply.text);

            BadgesReply replyContent = LitJson.JsonMapper.ToObject<BadgesReply>(reply.text);

            if (string.IsNullOrEmpty(replyContent.error) == true)
            {
                // A fresh list on each load, so badges from an earlier load never linger.
                ownedBadges = new List<string>();
                ownedBadges.AddRange(replyContent.badges.ToList());
                pinnedBadge = replyContent.selectedBadge;
                // Exact, case-sensitive match, so Admin would not count.
                isAdmin = ownedBadges.Exists(x => x.Equals("admin"));

                if (onSuccess != null)
                    onSuccess();
            }
            else
            {
                Debug.LogError("Get badge replay error : " + replyContent.error);
                if (onError != null)
                    onError(replyContent.error);
            }
        }
        else
        {
            Debug.LogError("Get badge error : " + reply.error);
            if (onError != null)
                onError(reply.error);
        }
    }

    public void PostPinnedBadge(string badge)
    {
        StartCoroutine(_PostPinnedBadge(badge));
    }
    
    /// <summary>
    /// The result is only logged: pinnedBadge is not changed here, so GetPinnedBadge keeps its old
    /// value until the next load.
    /// </summary>
    private IEnumerator _PostPinnedBadge(string badge)
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("token", ConfigFile.UserToken);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("badge", badge);

        WWW reply = RequestManager.Get(ConfigFile.SERVER_URL + "post_badge.jsp", form);
        yield return reply;

        if (string.IsNullOrEmpty(reply.error) == true)
        {
            Debug.Log("post_badge reply : " + reply.text);
        }
        else
        {
            Debug.LogError(reply.error);
        }
    }
    
    public string GetPinnedBadge()
    {
        // Null or empty maps to the literal no_badge; for example, an empty selectedBadge from the
        // server returns no_badge.
        return !string.IsNullOrEmpty(pinnedBadge) ? pinnedBadge : "no_badge";
    }
}
