/*
 * Drives one row of a friend or chat list. Setup binds an IMResponeFriend and fills the name,
 * online icons, flag, avatar, unread badge and gift button, then calls the virtual SetupOverride
 * that subclasses replace. The flag and avatar come from a coroutine chain that fetches player
 * info and then the image. Its progress is kept on the friend object through imageDownloading and
 * imageDownloaded, so any row later bound to that friend reuses the cached texture. While enabled,
 * the row follows InboxManager's online and notification events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InboxItem : BetterListItem
{
    public UILabel name;
    public UILabel shortMsg;
    public UILabel unreadCount;
    public UITexture avatar;
    public UITextureDynamic flag;
    public UITextureDynamic statusOff;
    public UITextureDynamic statusON;
    public UITextureDynamic statusAway;
    public UITextureDynamic unreadBg;
    public UITextureDynamic mute_icon;
    public UITextureDynamic gameIcon;

    public GameObject playButton;
    public GameObject deleteButton;
    public GameObject giftButton;

    /// <summary>
    /// The friend bound to this row. When it is null the slot is empty, and Setup hides it by
    /// flattening its height.
    /// </summary>
    public IMResponeFriend friend;
    private int index = -1;
    /// <summary>
    /// The online event sets this flag and Update consumes it, so several events in one frame cause
    /// one refresh of the icons.
    /// </summary>
    private bool onlineStatusUpdate = false;

    /// <summary>
    /// Static, so every row shares the material taken from the first row's avatar; SetAvatar(null)
    /// falls back to it.
    /// </summary>
    private static Material defaultAvatar;

    protected void Awake()
    {
        base.Awake();
        // save first avtar material
        if(defaultAvatar == null)
        {
            defaultAvatar = avatar.material;
        }

        flag.defaultFile = "flags/flag_" + ConfigFile.defaultFlag;
    }

    protected void OnEnable()
    {
        InboxManager.OnReceiveIMFriendOnline += OnReceiveIMFriendOnline;
        InboxManager.OnNewNotification      += OnNewNotification;
        // Unity stops a row's coroutines when it is disabled. An unfinished download would
        // otherwise leave imageDownloading true forever, and Setup would never fetch again.
        if (friend != null && friend.imageDownloading && !friend.imageDownloaded)
            friend.imageDownloading = false;
        if (friend != null && friend.imageDownloaded)
            SetAvatar(friend.image);
    }

    protected void OnDisable()
    {
        InboxManager.OnReceiveIMFriendOnline -= OnReceiveIMFriendOnline;
        InboxManager.OnNewNotification      -= OnNewNotification;
        if (friend != null && friend.imageDownloading && !friend.imageDownloaded)
            friend.imageDownloading = false;
    }

    void OnChat()
    {
        // The parent BetterList's UpdateItemsTarget object becomes the page that CloseChat
        // reactivates.
        InboxUIHandler.instance.OpenChat(friend,transform.parent.GetComponent<BetterList>().UpdateItemsTarget.gameObject);
        SetUnreadMessageCount();
    }

    void OnDelete()
    {
        // delete message
        if (!NetworkChecker.CheckInternetConnection())
            return; //if no network

        GuiManager.PushGui(GuiManager.ShowDeleteChatMessage(gameObject,friend.name), string.Empty);
    }

    /// <summary>
    /// Deletes the chat up to the friend's lastNewMsgTime. It then raises OnReceiveIMFriends with a
    /// one-item list holding this friend so subscribers refresh, and clears the inbox notification.
    /// The null check skips the raise when nothing subscribes.
    /// </summary>
    void _DoDelete()
    {
        // delete message
        InboxManager.instance.DeleteFriendChat(friend.friendID, friend.lastNewMsgTime);
        if(InboxManager.OnReceiveIMFriends != null)
            InboxManager.OnReceiveIMFriends(new List<IMResponeFriend>() { friend });
        InboxManager.instance.SetInboxNotification(false);
    }

    void OnGift()
    {
        // send gift
        if (!NetworkChecker.CheckInternetConnection())
            return; //if no network

        GuiManager.ShowGiftSendConfirmation(gameObject,friend.name);
    }

    /// <summary>
    /// Does nothing without a GiftingPage instance. The sender name is the saved playerName, empty
    /// if unset, and the product is the car selected on the gifting page.
    /// </summary>
    void DoSendGift()
    {
        if(GiftingPage.Instance != null)
        {
            GiftRequest request = new GiftRequest()
            {
                from = ConfigFile.UserId,
                fromName = PlayerPrefsWrapper.GetString("playerName", string.Empty),
                to = friend.friendID,
                toName = friend.name,
                productID = GiftingPage.Instance.selectedCarId
            };

            GiftingPage.Instance.SendGift(request);
        }
    }

    /// <summary>
    /// The text is cleared first, so a count of 3 shows "3" with its background, while 0 leaves it
    /// blank and hides the background. A null friend only clears the text.
    /// </summary>
    private void SetUnreadMessageCount()
    {
        unreadCount.text = string.Empty;
        if(friend != null)
        {
            int count = friend.UnReadMessageCount;
            if(count > 0)
            {
                unreadCount.text = count.ToString();

#region TEMPORARY_SOLUTION
                if(unreadBg)
                    unreadBg.gameObject.SetActive(true);
#endregion
            }
            // we have cases where saved message is 0 at the begening..
#region TEMPORARY_SOLUTION
            else if(unreadBg)
                unreadBg.gameObject.SetActive(false);
#endregion
            utiles.enableChildrenByName(transform, friend.UnReadWarningCount > 0, "bg_new_admin");
        }
    }

    public void Setup(IMResponeFriend ifriend, int itemIndex)
    {
        // Runs Awake by hand when the inherited inited flag is false, so the default avatar and
        // flag exist even if Setup comes before Unity's Awake.
        if(!inited)
            Awake();

        friend = ifriend;
        index = itemIndex;

        if(friend != null)
        {
            // ensure that only this not empty item is Active
            transform.localScale = targetScale;

            // setup info
            name.text = friend.name;

            // setup online status
            UpdateOnlineStatus();

            // setup flag
            if (friend.flagDownloaded)
            {
                SetFlag(friend.country);
            }
            else
            {
                SetFlag(ConfigFile.defaultFlag);
            }

            // setup picture
            if (!friend.imageDownloading)
            {
                // No fetch has started for this friend: show the default avatar and start the
                // chain, which sets imageDownloading at once.
                SetAvatar(null);
                StartCoroutine(LoadMemberImageUrl(friend));
            }
            else if (friend.imageDownloaded)
            {
                // After a successful fetch, imageDownloading stays true next to imageDownloaded,
                // so the cached texture is reused here.
                SetAvatar(friend.image);
            }
            else
            {
                // A fetch for this friend is still running, so the default avatar stays until a
                // later Setup or OnEnable applies the result.
                SetAvatar(null);
            }

            SetUnreadMessageCount();

            SetupOverride();

            if(gameIcon)
            {
                // Picks the icon by substrings of the friend ID; an ID matching neither gets
                // pm_dd2.
                if(friend.friendID.Contains("com.norvotor.driftwars"))
                    gameIcon.File = "pm_dw";
                else if(friend.friendID.Contains("DubaiDriftSteam"))
                    gameIcon.File = "pm_pc";
                else
                    gameIcon.File = "pm_dd2";
            }
            if(giftButton && GiftingPage.Instance != null)
            {
                bool pending = GiftingPage.Instance.IsGiftPending(friend.friendID);
                // A pending gift disables the button's collider so it cannot be tapped again, and
                // swaps its icon to the pending art.
                giftButton.collider.enabled = !pending;
                utiles.findChildByName<UITextureDynamic>(giftButton,"icon",false).File = pending ? "gift_icon_pending" : "gift_icon";
            }
        }
        else
        {
            // A Y scale of zero hides the empty row without deactivating it; the friend branch
            // restores targetScale.
            transform.localScale = new Vector3(transform.localScale.x,0,transform.localScale.z);
        }
    }

    public virtual void SetupOverride()
    {
        SetLastShortMessage();
        if (mute_icon != null && friend!=null) {
            mute_icon.gameObject.SetActive(friend.isMute);
        }
    }

    private void SetLastShortMessage()
    {
        if(friend == null)
            return;
        // setup short message
        // read last msg
        IMMessage message = InboxManager.instance.GetUserLastMessage(friend.friendID);
        if(message != null && shortMsg != null)
        {
            shortMsg.text = message.shortMessage;
        }
        utiles.enableChildrenByName(transform, friend.UnReadWarningCount > 0, "bg_new_admin");
    }

    private void UpdateOnlineStatus()
    {
        if(friend == null)
        {
            statusON.gameObject.SetActive(false);
            statusOff.gameObject.SetActive(false);
            statusAway.gameObject.SetActive(false);
        }
        else
        {
            statusON.gameObject.SetActive(friend.isOnline);
            statusOff.gameObject.SetActive(!friend.isOnline);
            statusAway.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(onlineStatusUpdate)
        {
            onlineStatusUpdate = false;
            UpdateOnlineStatus();
        }
    }

    private void OnReceiveIMFriendOnline(IMFriendOnline iMFriendOnline)
    {
        // Only the row bound to the reported friend reacts. The status is written into the shared
        // friend object, and the icons change on the next Update.
        if(iMFriendOnline != null && 
            friend != null &&
            friend.friendID != null &&
            friend.friendID.Equals(iMFriendOnline.friendID))
        {
            friend.isOnline = iMFriendOnline.isOnline;
            onlineStatusUpdate = true;
        }
    }

    private void OnNewNotification(int count, bool anim, List<IMMessage> allNewMessage)
    {
        SetUnreadMessageCount();
        SetLastShortMessage();
    }

    /// <summary>
    /// Fetches player info by friend ID and bundle. On success it stores the country, sets
    /// flagDownloaded and starts the image download. After a request or reply error,
    /// imageDownloading stays true with no image, until OnEnable or OnDisable clears it.
    /// </summary>
    IEnumerator LoadMemberImageUrl(IMResponeFriend f)
    {
        f.imageDownloading = true;

        WWWForm form = new WWWForm();
        form.AddField("userID", f.friendID);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp",form);
        yield return w;
        
        if (string.IsNullOrEmpty(w.error))
        {
            PlayerInfoReply info = LitJson.JsonMapper.ToObject<PlayerInfoReply>(w.text);
                        
            if (string.IsNullOrEmpty(info.error))
            {
                f.country = info.country_code;
                f.flagDownloaded = true;
                // The row may have been rebound to another friend while the request ran. The data
                // goes onto f either way, but visuals change only if the row still shows f.
                if (f == friend)
                    SetFlag(f.country);

                StartCoroutine(LoadMemberImage(f, info.avatar_url));
            }
        }
    }


    /// <summary>
    /// An empty URL ends without marking the image downloaded, so Setup keeps showing the default
    /// avatar for this friend.
    /// </summary>
    IEnumerator LoadMemberImage(IMResponeFriend mem, string image_url)
    {
        if (!string.IsNullOrEmpty(image_url))
        {
            WWW w = RequestManager.Get(image_url);
            yield return w;
            if (string.IsNullOrEmpty(w.error))
            {
                if (mem == friend)
                    SetAvatar(w.texture);

                mem.image = w.texture;
                mem.imageDownloaded = true;
            }
        }
    }

    void SetAvatar(Texture2D texture)
    {
        if(texture != null)
        {
            // Each texture gets a new material with this shader; null uses the shared default
            // instead.
            Material mapTexture = new Material(Shader.Find("Unlit/Transparent Colored"));
            mapTexture.mainTexture = texture;
            avatar.material = mapTexture;
        }
        else
        {
            avatar.material = defaultAvatar;
        }
    }

    void SetFlag(string country_code)
    {
        if(!string.IsNullOrEmpty(country_code))
        {
            flag.File = "flags/flag_" + country_code;
        }
    }

	public void OnViewProfile(){
		GameObject userProfile = GuiManager.PushGui("FriendsProfile", string.Empty);
		UserInfo info = userProfile.GetComponentInChildren<UserInfo>();
		if(info){
			info.LoadProfile(friend.friendID);
		}
	}
}
