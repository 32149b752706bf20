/*
 * Manages the player's drift club state against a remote server: each public action starts a
 * coroutine that posts a WWWForm (user ID, access token, bundle and, in most requests, an
 * authentication flag) and parses the JSON reply with LitJson. Club state lives in joinedClub,
 * ownedClub, availableDriftClubs and eventResults, and is replaced from server replies. Most write
 * requests end by calling Refresh, which reloads club info and then asks the active club screen to
 * redraw. Two polling loops keep data current: club info reschedules ClubCheckUpdate, and search
 * reschedules _SearchClub, each through Invoke with a server-supplied interval in milliseconds.
 * Scene loads start these loops in garage scenes and tear them down elsewhere.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Chat;

/// <summary>
/// Scene component reached through the lazy instance property; Invoke, CancelInvoke and
/// StartCoroutine refer to several of its methods by string name, so renaming those methods
/// silently breaks the scheduling.
/// </summary>
public class DriftClubManager : MonoBehaviour
{
	/// <summary>
	/// Receives the transport error, or the server-reported error text, or null or empty when the
	/// club was created.
	/// </summary>
	public delegate void _OnCreateClub (string error);

	/// <summary>
	/// Shared by event creation and event upgrade; the argument follows the same error rules as
	/// _OnCreateClub.
	/// </summary>
	public delegate void _OnCreateEvent (string error);
	/// <summary>
	/// Cached on first successful lookup; while no DriftClubManager exists in the scene,
	/// FindObjectOfType returns null and every access searches again.
	/// </summary>
	private static DriftClubManager _instance;

	public static DriftClubManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (DriftClubManager)GameObject.FindObjectOfType (typeof(DriftClubManager));
			}

			return _instance;
		}
	}

	/// <summary>
	/// Static so the flag outlives any one manager; it is cleared only after a club is created
	/// successfully.
	/// </summary>
	public static bool boughtClub = false;
	/// <summary>
	/// The three event purchase flags are all cleared together once an event is created or upgraded
	/// with a non-null event in the reply.
	/// </summary>
	public static bool boughtEventPremium = false;
	public static bool boughtEventGold = false;
	public static bool boughtEventPlatinum = false;
	/// <summary>
	/// Invoked after the create reply is handled and before Refresh starts the reload.
	/// </summary>
	public static _OnCreateClub OnCreateClub;
	public static _OnCreateEvent OnCreateEvent;
	/// <summary>
	/// Both club fields are set to null and then filled with copies on each successful club info
	/// reply, so null means the server reported no such club.
	/// </summary>
	public DriftClubInfo joinedClub = null;
	public DriftClubInfo ownedClub = null;
	/// <summary>
	/// Rebuilt only when a search reply carries a new update stamp; the previous entries lend their
	/// image, country and download flags to matching IDs.
	/// </summary>
	public List<DriftClub> availableDriftClubs = new List<DriftClub> ();
	/// <summary>
	/// Milliseconds. It is divided by 1000 with integer division before Invoke, so 10000 gives a 10
	/// second delay, 1500 gives 1 second and any value under 1000 gives 0.
	/// </summary>
	public long club_refreshInterval = 10000L;
	public long search_refreshInterval = 10000L;
	public List<GetScorePlayer3> eventResults = new List<GetScorePlayer3>();
    /// <summary>
    /// Shared by most request coroutines, so isCooking reflects whichever of them started last; the
    /// update check and search use their own local WWW and do not touch it.
    /// </summary>
    private WWW www;
    private bool alreadyLoaded = false;

    /// <summary>
    /// Result of the latest connectivity probe; once CheckInternetConnection has been called, it is
    /// refreshed about once a second.
    /// </summary>
    public bool canReachGoogle = false;

	public long club_eventImageTime;
	/// <summary>
	/// Last update stamp seen by the club check; it starts at 0, so the first stamp the server
	/// returns (for example 1700) differs and triggers a full reload.
	/// </summary>
	public long club_updateTime;
	/// <summary>
	/// Last search stamp, sent to the server as "time"; it is reset to 0 when the search text
	/// changes or searching stops, so the next reply is treated as new.
	/// </summary>
	public long search_updateTime;
	/// <summary>
	/// Text repeated by the periodic _SearchClub.
	/// </summary>
	private string lastSearchText = string.Empty;

	/// <summary>
	/// True only while a request stored in the shared www is still running; false when none is
	/// stored, as after init clears it.
	/// </summary>
	public bool isCooking ()
	{
		if (www != null && !www.isDone)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Probe loop: it requests a fixed external URL, records whether the request succeeded, then
    /// schedules CheckInternetConnection again after one second. CancelInvoke first keeps at most
    /// one pending call.
    /// </summary>
    private IEnumerator wwwCheckInternetConnection()
    {
        www = RequestManager.Get("http://www.google.com");
        yield return www;

        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            canReachGoogle = true;
        }
        else
        {
            canReachGoogle = false;
        }

        CancelInvoke("CheckInternetConnection");
        Invoke("CheckInternetConnection", 1);
    }

    public void CheckInternetConnection()
    {
        // StopCoroutine with a string stops only coroutines started with the string overload,
        // which is why StartCoroutine below also uses the name.
        StopCoroutine("wwwCheckInternetConnection");
        StartCoroutine("wwwCheckInternetConnection");
    }

	public int GetUserStatus (string u)
	{
		// Delegates to the chat layer; club members' online status comes from ChatManager, not
		// from this manager.
		return ChatManager.Instance.GetUserStatus (u);
	}

	public void SetUserStatus (string u, int s)
	{
	}

	/// <summary>
	/// Single reload entry point used after every write request; it cancels and later reschedules
	/// the update check through wwwGetClubInfo.
	/// </summary>
	public void Refresh ()
	{
		GetClubInfo ();
	}

	public void GetClubInfo ()
	{
		StartCoroutine (wwwGetClubInfo ());
	}

	public void CreateClub (DriftClub driftClub)
	{
		StartCoroutine (wwwCreateClub (driftClub));
	}

	public void ClubKick (string ownerId, string[] memberId)
	{
		StartCoroutine (wwwClubKick (ownerId, memberId));
	}

	public void CreateEvent (DriftClubEvent driftClubEvent, Texture2D image)
	{
		StartCoroutine (wwwCreateEvent (driftClubEvent, image));
	}

	public void UpgradeEvent (DriftClubEvent driftClubEvent, Texture2D image)
	{
		StartCoroutine (wwwUpgradeEvent (driftClubEvent, image));
	}

	public void JoinClub (string clubToJoin, string password)
	{
		StartCoroutine (wwwJoinClub (clubToJoin, password));
	}

	public void ToggleLockClub ()
	{
		StartCoroutine (wwwToggleLockClub ());
	}

	public void LeaveClub ()
	{
		StartCoroutine (wwwLeaveClub ());
	}

	public void SearchClub (string searchText)
	{
		// Clears the old schedule, text and stamp first, so each explicit search asks the server
		// with time 0 and accepts its first non-zero stamp.
		Stop_SearchClub ();
		StartCoroutine (wwwSearchClub (searchText));
	}

	/// <summary>
	/// Invoked by name from wwwSearchClub to repeat the last search on the server's interval.
	/// </summary>
	private void _SearchClub ()
	{
		StartCoroutine (wwwSearchClub (lastSearchText));
	}

	public void Stop_SearchClub ()
	{
		CancelInvoke ("_SearchClub");
		search_updateTime = 0L;
		lastSearchText = string.Empty;
	}

	public void Stop_ClubCheck ()
	{
		// Cancels only the pending Invoke; a check coroutine that is already running is not
		// stopped.
		CancelInvoke ("ClubCheckUpdate");
	}

	public void GetEventResult ()
	{
		StartCoroutine (wwwGetEventResult ());
	}

	public void Report (string userID, ReportType type, string targetUserID, string clubID, string eventID, string chatContent = "", string description = "")
	{
		// Optional arguments left empty are omitted from the form rather than sent as empty
		// fields.
		StartCoroutine (wwwReport (userID, type, targetUserID, clubID, eventID, chatContent, description));
	}

	public void ChangeName (string newName)
	{
		StartCoroutine (wwwChangeName (newName));
	}

    /// <summary>
    /// Posts the new member name; only the first line of the reply body is parsed as JSON.
    /// </summary>
    private IEnumerator wwwChangeName(string newName)
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("name", newName);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());

        www = RequestManager.Get(ConfigFile.InAppVerificationServer + "club_member_name.jsp", form);
        yield return www;
        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            string replyText = www.text.Split('\n')[0];
            ClubMemberNameReply reply = LitJson.JsonMapper.ToObject<ClubMemberNameReply>(replyText);
        }
    }
	/// <summary>
	/// Unity calls this after each scene load, so every level change re-evaluates whether club
	/// polling should run.
	/// </summary>
	void OnLevelWasLoaded (int level)
	{
        init();
    }

    /// <summary>
    /// Garage scenes start a club info load, which in turn starts the update polling. Other scenes
    /// cancel both Invoke loops, stop all coroutines on this component (including the probe and any
    /// pending request) and drop the shared request.
    /// </summary>
    void init()
    {
        if (NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            Refresh();
            alreadyLoaded = true;
        }
        else
        {
            Stop_SearchClub();
            Stop_ClubCheck();
            StopAllCoroutines();
            www = null;
            alreadyLoaded = false;
        }
    }

	void OnEnable() 
	{
		// Subscribing only while enabled means a sign-in reloads club info, and a disabled manager
		// receives no callback.
		NetworkChecker.SignInCallBack += OnSignIn;
	}

	void OnDisable()
	{
		NetworkChecker.SignInCallBack -= OnSignIn;
	}
	
	void OnSignIn()
	{
		Refresh();
	}
	
	void Start ()
	{
	}

    /// <summary>
    /// Light poll: only while the MyClub screen is active, it asks for the server's update stamp
    /// and interval. A changed stamp or a server error leads to a full Refresh, which schedules the
    /// next check itself; otherwise this method schedules the next check. When the screen is
    /// inactive, it only reschedules.
    /// </summary>
    private IEnumerator wwwClubCheckUpdate ()
	{
		// Cancelling first keeps a single pending check even if one was already queued.
		Stop_ClubCheck ();
		
		bool shouldRefresh = false;
		if (MyClub.instance != null && MyClub.instance.gameObject.activeSelf) {
			if (!NetworkChecker.CheckInternetConnection ()) {
				GuiManager.DestroyLastProgress ();
				GuiManager.ShowDriftClubIsNotAvailableInOffline ();
				GuiManager.ClearGui ();
			}
			
			WWWForm form = new WWWForm ();
			form.AddField ("userID", ConfigFile.UserId);
			form.AddField ("accessToken", ConfigFile.UserToken);
			form.AddField ("bundle", GameConfig.bundleIdentifier);
			form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
			WWW checkWWW = RequestManager.Get (ConfigFile.InAppVerificationServer+"club_check_update.jsp", form);
			yield return checkWWW;
			if (checkWWW != null && checkWWW.isDone && string.IsNullOrEmpty (checkWWW.error)) {
				DriftClubUpdateReply reply = LitJson.JsonMapper.ToObject<DriftClubUpdateReply> (checkWWW.text);
				if (string.IsNullOrEmpty (reply.error)) {
					// long.Parse throws on a missing or non-numeric value, which ends this
					// coroutine before the next check is scheduled.
					long serverUpdateTime = long.Parse(reply.updateTime);
					long serverRefreshInterval = long.Parse(reply.refreshInterval);
					if (club_updateTime != serverUpdateTime) {
						club_updateTime = serverUpdateTime;
						shouldRefresh = true;
					}
					// The interval is adopted even when nothing changed, so the server can slow or
					// speed the polling at any time.
					club_refreshInterval = serverRefreshInterval;
				}
				else
				{
					// A server-reported error forces a full reload instead of another light check.
					shouldRefresh = true;
				}
			}
		}

        
        if (shouldRefresh)
        {
            Refresh();
        }
        else
        {
            // For example, an interval of 10000 ms waits 10 seconds before the next
            // ClubCheckUpdate.
            Invoke("ClubCheckUpdate", (float)(club_refreshInterval / 1000));
        }
    }

    public void ClubCheckUpdate()
    {
        StartCoroutine(wwwClubCheckUpdate());
    }

    /// <summary>
    /// Full reload: it waits for an access token, fetches owned and joined club, replaces local
    /// state, joins the club chat channel, and redraws the active screen. It always ends by
    /// scheduling the next light check.
    /// </summary>
    private IEnumerator wwwGetClubInfo ()
	{
		if (DriftClubUIHandler.instance != null && DriftClubUIHandler.instance.gameObject.activeSelf) {
			if (!NetworkChecker.CheckInternetConnection ()) {				
				GuiManager.DestroyLastProgress ();
				GuiManager.ShowDriftClubIsNotAvailableInOffline ();
				GuiManager.ClearGui ();
			}
		}
		// Cancelled before the token wait so a queued light check cannot run while this reload is
		// in flight.
		Stop_ClubCheck ();
		// Polls every 2 seconds with no limit; the request is not sent until a token exists.
		while (string.IsNullOrEmpty (ConfigFile.UserToken)) {
			yield return new WaitForSeconds (2);
		}
		
		bool shouldRefresh = false;
		WWWForm form = new WWWForm ();
		form.AddField ("userID", ConfigFile.UserId);
		form.AddField ("accessToken", ConfigFile.UserToken);
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		Debug.Log("get club info userID "+ConfigFile.UserId+" bundle "+GameConfig.bundleIdentifier+" NoAuth "+(!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get (ConfigFile.InAppVerificationServer+"club_info.jsp", form);
		yield return www;
		// Closes the progress indicator pushed by whichever action triggered this reload, whether
		// or not the request succeeded.
		GuiManager.DestroyLastProgress ();
		if (www != null && www.isDone && string.IsNullOrEmpty (www.error)) {
			Debug.Log("get club info response "+www.text);
			
			InfoClubReply reply = LitJson.JsonMapper.ToObject<InfoClubReply> (www.text);
            if (string.IsNullOrEmpty(reply.error)) {
                // Members matched by profileID keep the image and country already held locally,
                // because the reply objects replace the current ones below.
                if (joinedClub != null && reply.club_join != null)
                {
                    for (int a1 = 0; a1 < joinedClub.members.Count; a1++)
                    {
                        for (int b1 = 0; b1 < reply.club_join.members.Count; b1++)
                        {
                            if (joinedClub.members[a1].profileID == reply.club_join.members[b1].profileID)
                            {
                                reply.club_join.members[b1].image = joinedClub.members[a1].image;
                                reply.club_join.members[b1].country = joinedClub.members[a1].country;
                            }
                        }
                    }
                }

                // -1 means no previous event; it lets a newly assigned event be detected after the
                // replace.
                int event_id = -1;
                if (joinedClub != null && joinedClub.club_event != null)
                    event_id = joinedClub.club_event.ID;

                // Cleared before assignment so a club absent from the reply leaves the field null.
                ownedClub = null;
                joinedClub = null;

                if (reply.club_own != null)
                    ownedClub = reply.club_own.Copy();
                if (reply.club_join != null)
                    joinedClub = reply.club_join.Copy();
                // The chat channel is named after the club and is joined only while the club is
                // active.
                if (joinedClub != null && joinedClub.club_info.active && ChatManager.Instance != null)
                    ChatManager.Instance.JoinChannel(joinedClub.club_info.name);

                if (joinedClub != null && joinedClub.club_event != null)
                {
                    // For example, a previous ID of -1 and a new ID of 5 reset "EventRewardShown"
                    // so the reward can be shown for the new event.
                    if (joinedClub.club_event.ID != event_id)
                    {
                        PlayerPrefsWrapper.SetString("EventRewardShown", "false");
                    }
                }

                if (!string.IsNullOrEmpty(reply.message))
                {
                    if (DriftClubUIHandler.instance != null)
                    {
                        GuiManager.ShowGetClubInfoMessage(reply.message);
                    }
                }

                shouldRefresh = true;
            }
            else
            {
                Debug.LogError("get club info error " + reply.error);
            }
        }

        // Only one screen redraws, chosen in this order: an active MyClub, then an active
        // JoinClub, then DriftClubUIHandler even if inactive.
        if (shouldRefresh) {
			if (MyClub.instance != null && MyClub.instance.gameObject.activeSelf) {
				MyClub.instance.Refresh ();
			} else if (global::JoinClub.instance != null && global::JoinClub.instance.gameObject.activeSelf) {
				global::JoinClub.instance.Refresh ();
			} else if (DriftClubUIHandler.instance != null) {
				DriftClubUIHandler.instance.Refresh ();
			}
		}
		// Rescheduled on success and failure alike, so polling continues after a failed reload.
		Invoke ("ClubCheckUpdate", (float)(club_refreshInterval / 1000));
    }
	
	/// <summary>
	/// On success both ownedClub and joinedClub become copies of the new club and the purchase flag
	/// is cleared. The callback gets the error, and Refresh then reloads the server view. The
	/// member name falls back to the user ID when no player name is stored.
	/// </summary>
	private IEnumerator wwwCreateClub (DriftClub driftClub)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("userID", ConfigFile.UserId);
		form.AddField ("accessToken", ConfigFile.UserToken);
		form.AddField ("name", driftClub.name);
		form.AddField ("title", driftClub.title);
		form.AddField ("description", driftClub.description);
		form.AddField ("isPublic", driftClub.isPublic.ToString ());
		form.AddField ("memberName", PlayerPrefsWrapper.GetString("playerName", ConfigFile.UserId));
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get (ConfigFile.InAppVerificationServer+"club_create.jsp", form);
		yield return www;
		// Starts as the transport error; replaced below by the server's error text when the reply
		// reports one.
		string error = www.error;
		if (www != null && www.isDone && string.IsNullOrEmpty (www.error)) {
			CreateClubReply reply = LitJson.JsonMapper.ToObject<CreateClubReply> (www.text);
			if (string.IsNullOrEmpty (reply.error)) {
				if (reply.club != null) {
					ownedClub = reply.club.Copy ();
					joinedClub = reply.club.Copy ();
					boughtClub = false;
				}
			} else {
				error = reply.error;
			}
		}
		
		if (OnCreateClub != null)
			OnCreateClub (error);
		
		Refresh ();
	}

    /// <summary>
    /// Pushes a progress screen, posts the event fields with an optional PNG image, and on success
    /// stores copies of the returned event on both ownedClub and joinedClub, so both must be set.
    /// The result goes to OnCreateEvent, and Refresh follows, whose reload closes the progress
    /// screen.
    /// </summary>
    private IEnumerator wwwCreateEvent(DriftClubEvent driftClubEvent, Texture2D image) 
	
		{
		GameObject gui = GuiManager.ShowCreatingEvent(gameObject);
		GuiManager.PushGui(gui, "(DriftClub)");
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField("club", driftClubEvent.clubID);
		form.AddField("type", (int)driftClubEvent.type);
		form.AddField("title", driftClubEvent.title);
		form.AddField("description", driftClubEvent.description);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		if (image != null)
		{
			form.AddBinaryData("image", image.EncodeToPNG());
		}
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get(ConfigFile.InAppVerificationServer+"event_create.jsp", form);
		yield return www;
		string error = www.error;
		if (www != null && www.isDone && string.IsNullOrEmpty(error))
		{
			EventCreateReply reply = LitJson.JsonMapper.ToObject<EventCreateReply>(www.text);
			if (string.IsNullOrEmpty(reply.error))
			{
				if (reply.club_event != null)
				{
					ownedClub.club_event = reply.club_event.Copy();
					joinedClub.club_event = reply.club_event.Copy();
					boughtEventPremium = false;
					boughtEventGold = false;
					boughtEventPlatinum = false;
				}
			}
			else
			{
				error = reply.error;
			}
		}
		
		if (OnCreateEvent != null) {
			OnCreateEvent(error);
		}

		Refresh();
	}

    /// <summary>
    /// Same flow as event creation, but the form also carries the existing event ID and the request
    /// targets the upgrade endpoint.
    /// </summary>
    private IEnumerator wwwUpgradeEvent(DriftClubEvent driftClubEvent, Texture2D image)
    {
        GameObject gui = GuiManager.ShowUpgradingEvent(gameObject);
        GuiManager.PushGui(gui, "(DriftClub)");
        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("club", driftClubEvent.clubID);
        form.AddField("event", driftClubEvent.ID);
        form.AddField("type", (int)driftClubEvent.type);
        form.AddField("title", driftClubEvent.title);
        form.AddField("description", driftClubEvent.description);
        form.AddField("bundle", GameConfig.bundleIdentifier);
		if (image != null)
		{
			form.AddBinaryData("image", image.EncodeToPNG());
		}
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get(ConfigFile.InAppVerificationServer+"event_upgrade.jsp", form);
		yield return www;

        string error = www.error;
		if (www != null && www.isDone && string.IsNullOrEmpty(error))
		{
			EventUpgradeReply reply = LitJson.JsonMapper.ToObject<EventUpgradeReply>(www.text);
			if (string.IsNullOrEmpty(reply.error))
			{
				if (reply.club_event != null)
				{
                    ownedClub.club_event = reply.club_event.Copy();
                    joinedClub.club_event = reply.club_event.Copy();
					boughtEventPremium = false;
					boughtEventGold = false;
					boughtEventPlatinum = false;
				}
			}
			else
			{
				error = reply.error;
			}
		}

        if (OnCreateEvent != null)
        {
            OnCreateEvent(error);
        }

        Refresh();
    }

    /// <summary>
    /// When offline, it shows the offline message and sends nothing. Otherwise it pushes a progress
    /// screen and posts the join request. On success it hides the club panels and leaves closing
    /// the progress screen to the reload started by Refresh.
    /// </summary>
    private IEnumerator wwwJoinClub (string clubToJoin, string password)
	{
		if (!NetworkChecker.CheckInternetConnection ()) {
			GuiManager.DestroyLastProgress ();
			GuiManager.ShowDriftClubIsNotAvailableInOffline ();
			GuiManager.ClearGui ();
		} else {
			GameObject gui = GuiManager.ShowJoiningClub (gameObject);
			GuiManager.PushGui (gui, "(DriftClub)");
			
			// The name falls back to the stored player name, then the current profile name
			// (default "Profile1"), then the platform user name below.
			string _name = PlayerPrefsWrapper.GetString ("playerName", EncryptedPlayerPrefs.GetString("currentProfile", "Profile1"));
			
			//fail safe just in case player name is still empty add social user name into it
			if (string.IsNullOrEmpty (_name) && Social.localUser.authenticated) {
				_name = Social.localUser.userName;
			}
			
			WWWForm form = new WWWForm ();
			form.AddField ("userID", ConfigFile.UserId);
			form.AddField ("accessToken", ConfigFile.UserToken);
			form.AddField ("club", clubToJoin);
			// A null password is sent as an empty string.
			form.AddField ("password", !string.IsNullOrEmpty (password) ? password : string.Empty);
			form.AddField ("name", _name);
			form.AddField ("bundle", GameConfig.bundleIdentifier);
			form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
			Debug.Log ("try to join club : userID = (" + ConfigFile.UserId + ")\n club = (" + clubToJoin + ")\n name = (" + _name + ")");
			www = RequestManager.Get (ConfigFile.InAppVerificationServer+"club_join.jsp", form);
			yield return www;
			// A transport error is shown here; the success block below is skipped because the
			// error is not empty.
			if (www != null && !string.IsNullOrEmpty (www.error)) {
				Debug.LogError (www.error);
				GuiManager.DestroyLastProgress ();
				GuiManager.ShowJoinClubError (www.error);
			}
			
			if (www != null && www.isDone && string.IsNullOrEmpty (www.error)) {
				string replyText = www.text.Split ('\n')[0];
				JoinClubReply reply = LitJson.JsonMapper.ToObject<JoinClubReply> (replyText);
				
				if (string.IsNullOrEmpty (reply.error)) {
					Debug.Log (reply.message);
					
					if (DriftClubUIHandler.instance != null)
						DriftClubUIHandler.instance.DisableAll ();
					
					Refresh ();
				}
				else {
					GuiManager.DestroyLastProgress ();
					GameObject wrongpw = null;
					
					// The exact server text selects the dedicated wrong-password message; any
					// other text is shown as a generic join error.
					if (reply.error == "Wrong password!")
					{
						wrongpw = GuiManager.ShowWrongPasswordMessage ();
					}
					else
					{
						wrongpw = GuiManager.ShowJoinClubError (reply.error);
					}
					Debug.LogError ("error while joining club " + reply.error);
				}
			}
		}
	}

    /// <summary>
    /// The club name is read before the request because the channel must be left under that name;
    /// this requires joinedClub to be set. On success it leaves the chat channel, hides the club
    /// panels and calls Refresh.
    /// </summary>
    private IEnumerator wwwLeaveClub()
    {
        string clubName = DriftClubManager.instance.joinedClub.club_info.name;

        GameObject gui = GuiManager.ShowLeavingClub(gameObject);
        GuiManager.PushGui(gui, "(DriftClub)");
		bool shouldRefresh = false;
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("accessToken", ConfigFile.UserToken);
		form.AddField ("bundle", GameConfig.bundleIdentifier);
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get(ConfigFile.InAppVerificationServer+"club_leave.jsp", form);
		yield return www;
		if (www != null && !string.IsNullOrEmpty(www.error))
		{
			shouldRefresh = false;
		}
		
		if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
		{
			string replyText = www.text.Split('\n')[0];

			LeaveClubReply reply = LitJson.JsonMapper.ToObject<LeaveClubReply>(replyText);
			if (string.IsNullOrEmpty(reply.error))
			{
				shouldRefresh = true;
                ChatManager.Instance.LeaveChannel(clubName, DriftClubManager.instance.joinedClub.GetMemberInfo());
			}
			else
			{
				shouldRefresh = false;
			}
		}

		// On failure the progress screen is closed here; on success the reload started by Refresh
		// closes it.
		if (!shouldRefresh)
			GuiManager.DestroyLastProgress();

		if (shouldRefresh)
		{
			if (DriftClubUIHandler.instance != null)
				DriftClubUIHandler.instance.DisableAll();
			
			Refresh();
		}
	}

    /// <summary>
    /// Sends the negation of the joined club's current isPublic, for example true becomes "False"
    /// from bool.ToString. A transport error shows the error and returns without a reload; a server
    /// error is shown and the reload still runs.
    /// </summary>
    private IEnumerator wwwToggleLockClub()
    {
        GameObject gui = GuiManager.ShowChangingClubState(gameObject);
        GuiManager.PushGui(gui, "(DriftClub)");

        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("clubID", DriftClubManager.instance.joinedClub.club_info.ID);
        form.AddField("isPublic", (!DriftClubManager.instance.joinedClub.club_info.isPublic).ToString());
        form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
		www = RequestManager.Get(ConfigFile.InAppVerificationServer+"club_lock.jsp", form);
		yield return www;
		if (www != null && !string.IsNullOrEmpty(www.error))
		{
			GuiManager.ShowToggleLockClubError(www.error);
			yield break;
		}

		if (www != null && www.isDone && string.IsNullOrEmpty(www.error)) {
			string replyText = www.text.Split('\n')[0];
			DriftClubLockReply reply = LitJson.JsonMapper.ToObject<DriftClubLockReply>(replyText);
			if (!string.IsNullOrEmpty(reply.error)) {
				GuiManager.ShowToggleLockClubError(reply.error);
			}
		}

		Refresh ();
	}

    /// <summary>
    /// Runs only while the JoinClub screen is active and sends the last seen stamp. The list is
    /// rebuilt only when the reply's stamp is positive and differs, and the next search is always
    /// scheduled, even when the screen is inactive.
    /// </summary>
    private IEnumerator wwwSearchClub(string searchText)
    {
        CancelInvoke("_SearchClub");

        bool shouldRefresh = false;
        if (global::JoinClub.instance != null && global::JoinClub.instance.gameObject.activeSelf)
        {
            if (!NetworkChecker.CheckInternetConnection())
            {
                GuiManager.DestroyLastProgress();
                GuiManager.ShowDriftClubIsNotAvailableInOffline();
                GuiManager.ClearGui();
            }

            WWWForm form = new WWWForm();
            form.AddField("userID", ConfigFile.UserId);
            form.AddField("accessToken", ConfigFile.UserToken);
            form.AddField("txtSearch", searchText);
            form.AddField("bundle", GameConfig.bundleIdentifier);

            // A changed text restarts from stamp 0; for example, after "abc" at 1200, searching
            // "abd" sends "0".
            if (lastSearchText != searchText)
            {
                search_updateTime = 0;
                lastSearchText = searchText;
            }

            form.AddField("time", search_updateTime.ToString());
            
            WWW searchWWW = RequestManager.Get(ConfigFile.InAppVerificationServer+"club_search_2.jsp", form);
            yield return searchWWW;

            if (searchWWW != null && searchWWW.isDone && string.IsNullOrEmpty(searchWWW.error))
            {
                string replyText = searchWWW.text.Split('\n')[0];
                SearchClubReply reply = LitJson.JsonMapper.ToObject<SearchClubReply>(replyText);

                if (string.IsNullOrEmpty(reply.error))
                {
                    long serverLastUpdateTime = long.Parse(reply.lastUpdateTime);
                    long serverRefreshInterval = long.Parse(reply.refreshInterval);
                    // For example, a reply stamp of 1200 equal to the stored 1200, or a stamp of
                    // 0, keeps the current list and interval unchanged.
                    if (serverLastUpdateTime > 0 && serverLastUpdateTime != search_updateTime)
					{
						// copy drift club info
						if(availableDriftClubs != null && reply.driftClubs != null)
						{
							// Nested ID match keeps the locally loaded image, country and download
							// state of clubs that appear in the new reply.
							for(int i = 0; i < availableDriftClubs.Count; i++)
							{
								for(int j = 0; j < reply.driftClubs.Count; j++)
								{
									if(availableDriftClubs[i].ID == reply.driftClubs[j].club.ID)
									{
										reply.driftClubs[j].club.image = availableDriftClubs[i].image;
										reply.driftClubs[j].club.country = availableDriftClubs[i].country;
										reply.driftClubs[j].club.infoDownloaded = availableDriftClubs[i].infoDownloaded;
										reply.driftClubs[j].club.infoDownloading = availableDriftClubs[i].infoDownloading;
									}
								}
							}
						}
						
                        // The interval is adopted only when the list changes, unlike the club
                        // check, which adopts it on every successful reply.
                        search_refreshInterval = serverRefreshInterval;
                        search_updateTime = serverLastUpdateTime;

                        availableDriftClubs = new List<DriftClub>();

                        foreach (DriftClub2 driftClub2 in reply.driftClubs)
                        {
                            DriftClub driftClub = driftClub2.club.Copy();
                            // The member count comes from the wrapper, not from the copied club.
                            driftClub.memberCount = driftClub2.count;

                            availableDriftClubs.Add(driftClub);
                        }

                        shouldRefresh = true;
                    }
                }
            }
        }

        if (shouldRefresh)
            if (global::JoinClub.instance != null)
                global::JoinClub.instance.Refresh();

        // Integer division as in the club check; an interval of 10000 ms repeats the search after
        // 10 seconds.
        Invoke("_SearchClub", (float)(search_refreshInterval / 1000));
    }
    
    /// <summary>
    /// Uses SERVER_URL rather than the verification server and sends no NoAuth field. A transport
    /// error returns without reloading the leaderboard; otherwise the leaderboard reloads even if
    /// the server reported an error.
    /// </summary>
    private IEnumerator wwwGetEventResult()
    {
        if (!NetworkChecker.CheckInternetConnection())
        {
            GuiManager.DestroyLastProgress();
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            GuiManager.ClearGui();
        }

        WWWForm form = new WWWForm();
        form.AddField("userID", ConfigFile.UserId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("bundle", GameConfig.bundleIdentifier);
        
        www = RequestManager.Get(ConfigFile.SERVER_URL + "get_score_event.jsp", form);
        yield return www;


        if (www != null && !string.IsNullOrEmpty(www.error))
        {
            yield break;
        }
        
        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            string replyText = www.text.Split('\n')[0];
            GetScoreResult reply = LitJson.JsonMapper.ToObject<GetScoreResult>(replyText);
            if (string.IsNullOrEmpty(reply.error))
            {
                // Copies the scores into a new list so eventResults does not share the reply's
                // collection.
                eventResults = new List<GetScorePlayer3>(reply.scores);
            }
        }
        
		if(MyClub.instance != null)
			MyClub.instance.ReloadLeaderboard ();
    }

    /// <summary>
    /// The owner ID is sent as userID and the member IDs as a JSON array, for example ["a","b"].
    /// The server's message or error is shown, MyClub refreshing is re-enabled, and the club is
    /// reloaded. A transport error returns before any of this.
    /// </summary>
    private IEnumerator wwwClubKick(string ownerId, string[] memberId)
    {
        GameObject gui = GuiManager.ShowKickingPlayer(gameObject);
        GuiManager.PushGui(gui, "(DriftClub)");

        WWWForm form = new WWWForm();
        form.AddField("userID", ownerId);
        form.AddField("accessToken", ConfigFile.UserToken);
        form.AddField("memberIDs", LitJson.JsonMapper.ToJson(memberId));
        form.AddField("bundle", GameConfig.bundleIdentifier);
		form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
        www = RequestManager.Get(ConfigFile.InAppVerificationServer+"club_kick.jsp", form);
        yield return www;
        if (www != null && !string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            string replyText = www.text.Split('\n')[0];
            KickClubReply reply = LitJson.JsonMapper.ToObject<KickClubReply>(replyText);
            if (string.IsNullOrEmpty(reply.error))
            {
                // The same dialog shows both the success message and the error text.
                GuiManager.ShowClubKickError(reply.message);
            }
            else
            {
                GuiManager.ShowClubKickError(reply.error);
            }

            if (MyClub.instance != null)
                MyClub.instance.stopRefresh = false;
        }
        
		Refresh ();
    }

    /// <summary>
    /// When offline, it shows the offline message and sends nothing. Otherwise it pushes a progress
    /// screen, posts the report with the type as an integer and only non-empty optional fields,
    /// closes the progress screen after the request whatever the outcome, and shows the server's
    /// message on success.
    /// </summary>
    private IEnumerator wwwReport(string userID, ReportType type, string targetUserID, string clubID, string eventID, string chatContent = "", string description = "")
    {
        if (!NetworkChecker.CheckInternetConnection())
        {
            GuiManager.DestroyLastProgress();
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            GuiManager.ClearGui();
        }
        else
        {
            GameObject gui = GuiManager.ShowReportingPlayer(gameObject);
            GuiManager.PushGui(gui, "(DriftClub)");

            WWWForm form = new WWWForm();
            form.AddField("userID", userID);
            form.AddField("accessToken", ConfigFile.UserToken);
            form.AddField("type", (int)type);
            if (!string.IsNullOrEmpty(targetUserID))
            {
                form.AddField("targetUserID", targetUserID);
            }
            if (!string.IsNullOrEmpty(clubID))
            {
                form.AddField("clubID", clubID);
            }
            if (!string.IsNullOrEmpty(eventID))
            {
                form.AddField("eventID", eventID);
            }
            if (!string.IsNullOrEmpty(chatContent))
            {
                form.AddField("chatContent", chatContent);
            }
            if (!string.IsNullOrEmpty(description))
            {
                form.AddField("description", description);
            }
            form.AddField("bundle", GameConfig.bundleIdentifier);
			form.AddField("NoAuth", (!Social.localUser.authenticated).ToString().ToLower());
            www = RequestManager.Get(ConfigFile.InAppVerificationServer+"user_report.jsp", form);
            yield return www;

            GuiManager.DestroyLastProgress();
            
            if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
            {
                string replyText = www.text.Split('\n')[0];
                UserReportReply reply = LitJson.JsonMapper.ToObject<UserReportReply>(replyText);
                if (string.IsNullOrEmpty(reply.error))
                {
                    GuiManager.ShowReportPlayerMessage(reply.message);
                }
            }
        }
    }
}
