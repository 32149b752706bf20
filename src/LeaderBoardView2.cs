/*
 * Shows online leaderboards in a Unity UI, with one panel of up to ten rows per leaderboard type.
 * Start picks a game bundle, and startLoading shows any reply cached in PlayerPrefs for that
 * bundle at once, then restarts the DoFill coroutine, which polls the score server every 10
 * seconds. Each new reply goes through DoFilling, which parses its first line into a ScoreReplay,
 * sets the rank and XP labels for the current LType, and restarts loadAllScores to fill every
 * panel one frame apart. While enabled, the view also tracks multiplayer rooms through Photon or
 * web rooms and registers listed players as chat friends. Rows for players in a joinable running
 * game then get a join/watch button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ExitGames.Client.Photon.Chat;

public class LeaderBoardView2 : MonoBehaviour
{
  /// <summary>
  /// Static, so every instance shares it: OnEnable sets it and OnDisable clears it, and the last of
  /// these calls decides its value.
  /// </summary>
  public static bool Visible;

  /// <summary>
  /// Each value selects one pair of rank and score fields from ScoreReplay in the LType setter,
  /// DoFilling and loadAllScores. Competition is handled only in loadAllScores, so choosing it as
  /// LType leaves the rank and XP labels as they were.
  /// </summary>
  public enum LeaderboardType
  {
    Overall = 0,
    Country = 1,
    Daily = 2,
    Weekly = 3,
    Monthly = 4,
    Easy = 5,
    Medium = 6,
    Hard = 7,
    Competition = 8,
    Likes = 9,
    Goals = 10,
  }

	public bool ingame;
  public GameObject leaderBoardItemIcon;
  public UIGridSelected grid;
  public UIDraggableCamera viewCamera;
  public UILabelDynamic rankLabel;
  public UILabelDynamic xpLabel;
  public Transform rootForBounds;
	/// <summary>
	/// Bundle tabs; ChangeToDD, ChangeToDDG and ChangeToDDPC mark one of them selected and the
	/// other two unselected.
	/// </summary>
	public leaderBoardChange ddButton;
	public leaderBoardChange ddgButton;
	public leaderBoardChange ddPCButton;
  public Vector2 cellSize;

	GuiManager gui;

  public UILabel competitionTimeLabel;

  private CompetitionManager cm;
  private float elapsed = 0f;

  /// <summary>
  /// Names longer than this are cut in loadScores; with 15, a 20-character name keeps its first 15
  /// characters.
  /// </summary>
  public int MaxNameLength = 15;
  public Dictionary<string, Texture2D> avatarImages = new Dictionary<string, Texture2D>();

  public Vector3 scale = Vector3.one;
  public Color playerEasyItemColor = Color.green;
  public Color playerMediumItemColor = Color.yellow;
  public Color playerHardItemColor = Color.red;
  public Color notPlayerItemColor = Color.white;
  public int rowsCount = 10;

  /// <summary>
  /// Setting a new type updates only the player's rank and the XP label from the last parsed
  /// replay; the score rows themselves are redrawn by DoFilling or loadAllScores, not here.
  /// </summary>
  public LeaderboardType LType
  {
    get
    {
      return lType;
    }
    set
    {
      // Assigning the current type again does nothing, so the labels are not rewritten.
      if (lType != value)
      {
        lType = value;

        // When replay is still null (no reply parsed yet), rank keeps its old value, but the XP
        // label is still set from local GameData.
        if (LType == LeaderboardType.Country)
        {
          if (replay != null)
          {
            this.rank = replay.country_rank;
          }
          xpLabel.TextKey = GameData.Current.MYXP.ToString() + " XP";
        }
        else if (LType == LeaderboardType.Daily)
        {
          if (replay != null)
          {
            this.rank = replay.day_rank;
          }
          xpLabel.TextKey = GameData.Current.day_xp.ToString() + "XP";
        }
        else if (LType == LeaderboardType.Weekly)
        {
          if (replay != null)
          {
            this.rank = replay.week_rank;
          }
          xpLabel.TextKey = GameData.Current.week_xp.ToString() + "XP";
        }
        else if (LType == LeaderboardType.Monthly)
        {
          if (replay != null)
          {
            this.rank = replay.month_rank;
          }
          xpLabel.TextKey = GameData.Current.month_xp.ToString() + "XP";
        }
        else if (LType == LeaderboardType.Easy)
        {
          if (replay != null)
          {
            this.rank = replay.easy_rank;
          }
          xpLabel.TextKey = GameData.Current.ConeEasyCount.ToString()+" cones";
        }
        else if (LType == LeaderboardType.Medium)
        {
          if (replay != null)
          {
            this.rank = replay.medium_rank;
          }
          xpLabel.TextKey = GameData.Current.ConeMediumCount.ToString()+" cones";
        }
        else if (LType == LeaderboardType.Hard)
        {
          if (replay != null)
          {
            this.rank = replay.hard_rank;
          }
          xpLabel.TextKey = GameData.Current.ConeHardCount.ToString()+" cones";
        }
        else if (LType == LeaderboardType.Overall)
        {
          if (replay != null)
          {
            this.rank = replay.rank;
          }
          xpLabel.TextKey = GameData.Current.MYXP.ToString()+"XP";
        }
        else if (LType == LeaderboardType.Likes)
        {
          if (replay != null)
          {
            this.rank = replay.like_rank;
          }
          xpLabel.TextKey = GameData.Current.MYXP.ToString() + "XP";
        }
        else if (LType == LeaderboardType.Goals)
        {
          if (replay != null)
          {
            this.rank = replay.goal_rank;
          }
          xpLabel.TextKey = GameData.Current.GoalCount.ToString() + " goals";
        }

        // A rank of 0 or below, such as the initial -1, shows as "-"; so does a rank the server
        // reports as 0.
        if (rankLabel)
        {
          rankLabel.TextKey = (rank > 0) ? rank.ToString() : "-";

          rankLabel.color = myColor;
        }
      }
    }
  }

  /// <summary>
  /// Daily is the type shown before any button is selected, and DoFilling uses it to pick the first
  /// arrays to show.
  /// </summary>
  private LeaderboardType lType = LeaderboardType.Daily;

	/// <summary>
	/// Switches to the first bundle: stops polling, blanks every panel so old rows don't linger,
	/// marks this tab selected and reloads. Unlike the other two switches, it checks each button
	/// for null.
	/// </summary>
	public void ChangeToDD()
	{
		StopCoroutine("DoFill");

		clearAll();

    if (ddButton != null)
      ddButton.doSelect(true);

    if (ddgButton != null)
      ddgButton.doSelect(false);

    if (ddPCButton)
      ddPCButton.doSelect(false);

    bundleToUse = "com.sollanor.uaedrifting";
    
    startLoading();
	}

	public void ChangeToDDG()
	{
		StopCoroutine("DoFill");

		clearAll();

		ddButton.doSelect(false);
    ddPCButton.doSelect(false);
		ddgButton.doSelect(true);

    bundleToUse = "com.norvotor.driftwars";
    
    startLoading();
	}

  public void ChangeToDDPC(){
      StopCoroutine("DoFill");

      clearAll();

      ddButton.doSelect(false);
      ddgButton.doSelect(false);
      ddPCButton.doSelect(true);

      bundleToUse = "DubaiDriftSteam";
      
      startLoading();

  }

	/// <summary>
	/// Starts as the build's own bundle; the ChangeTo methods overwrite it. Its value picks both
	/// the cache key in storeInPrefKey and the "bundle" field sent by DoFill.
	/// </summary>
	string bundleToUse = GameConfig.bundleIdentifier;

	// Use this for initialization
	void Start ()
	{
		// Only the three known bundle identifiers start loading; for any other identifier, no tab
		// is selected and DoFill is never started from here.
		if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
    {
      ChangeToDDG();
    }
    else if (GameConfig.bundleIdentifier == "com.sollanor.uaedrifting")
    {
      ChangeToDD();
    }
    else if (GameConfig.bundleIdentifier == "DubaiDriftSteam")
    {
      ChangeToDDPC();
    }
	}

  
  /// <summary>
  /// Gives each bundle its own PlayerPrefs key, so cached scores of one game are never shown under
  /// another tab. Any bundle other than the two named ones, including the first, uses the plain
  /// key.
  /// </summary>
  string storeInPrefKey()
  {
    if (bundleToUse == "com.norvotor.driftwars")
    {
      return "DownloadedScoresTextDDG";
    }
    else if (bundleToUse == "DubaiDriftSteam")
    {
      return "DownloadedScoresTextDDPC";
    }
    else
    {
      return "DownloadedScoresText";
    }
  }


  void startLoading()
  {
    // Shows the cached reply right away so the panels aren't empty while the first network request
    // is pending.
    downloadedScoresText = PlayerPrefsWrapper.GetString(storeInPrefKey(), string.Empty);
    if (!string.IsNullOrEmpty(downloadedScoresText))
    {
      try
      {
        // The parse result is discarded; it only checks that the first line is valid JSON for
        // ScoreReplay. If it throws, the cache is dropped so DoFilling never parses broken text.
        ScoreReplay r = LitJson.JsonMapper.ToObject<ScoreReplay>(downloadedScoresText.Split('\n')[0]);
      }
      catch (Exception)
      {
        downloadedScoresText = string.Empty;
      }

      if (!string.IsNullOrEmpty(downloadedScoresText))
        DoFilling();
    }

    // StopCoroutine with a name stops only coroutines started with that same name, so DoFill must
    // keep being started by string. Clearing www drops any previous request before the new loop
    // starts.
    StopCoroutine("DoFill");
    www = null;
    StartCoroutine("DoFill");
  }

  private void OnDestroy()
  {
    StopCoroutine("DoFill");
  }

  /// <summary>
  /// With web rooms, checkChange is registered as a callback; otherwise the Photon polling
  /// coroutine runs, but only outside a game.
  /// </summary>
  private void OnEnable()
  {
    Visible = true;

    if (NetworkLobby.UseWebRooms)
    {
      NetworkLobby.DoFetchingWebRooms(checkChange);
    }
    else{
      if (!ingame)
      {
        StartCoroutine("DoFetchingRooms");
      }
    }
  }

  /// <summary>
  /// Mirrors OnEnable so the room callback or polling stops while hidden.
  /// </summary>
  private void OnDisable()
  {
    Visible = false;

    if (NetworkLobby.UseWebRooms)
    {
      NetworkLobby.StopFetchingWebRooms(checkChange);
    }
    else
    {
      if (!ingame)
      {
        StopCoroutine("DoFetchingRooms");
      }
    }

    // Removes every guid that checkFriends registered and empties the list, so the next OnEnable
    // and checkFriends register them again from scratch.
    if (friends != null && friends.Count > 0)
    {
      ChatManager.Instance.chatClient.RemoveFriends(friends.ToArray());
      friends.Clear();
    }
  }

  /// <summary>
  /// Finds the tab whose panel was selected, switches LType to it and stops at the first match; a
  /// selection that matches no panel is ignored.
  /// </summary>
  void OnSelectItem(GameObject selected)
  {
	    foreach (var btn in this.difficultyButtons)
	    {
	        if (btn.offset.gameObject == selected)
	        {
	            LType = btn.lType;
                leaderBoardDifficultyButton2.DoSelect();
	            break;
	        }
	    }
  }

  /// <summary>
  /// Index of the tab reached with the arrow keys in Update; mouse selection does not change it.
  /// </summary>
  int selected = 0;

  void Update()
  {
      if (Input.GetKeyDown(KeyCode.RightArrow))
      {
          // Moves right with wrap-around: with 4 buttons and selected 3, Clamp gives 4, which
          // equals Length and wraps to 0.
          selected = Mathf.Clamp(selected+1, 0, this.difficultyButtons.Length);
          if (selected == this.difficultyButtons.Length)
          {
              selected = 0;
          }


          // Sending OnClick makes the keyboard behave like a click on the button, so the button's
          // own handler does the switching.
          this.difficultyButtons[selected].gameObject.SendMessage("OnClick");
      }
      else if (Input.GetKeyDown(KeyCode.LeftArrow))
      {
          // Moves left with wrap-around: from 0, Clamp gives -1, which wraps to Length-1 (3 with 4
          // buttons).
          selected = Mathf.Clamp(selected - 1, -1, this.difficultyButtons.Length-1);
          if (selected == -1)
          {
              selected = this.difficultyButtons.Length-1;
          }

          this.difficultyButtons[selected].gameObject.SendMessage("OnClick");
      }

      // Throttles the competition label to about once per second; elapsed is reset to 0, so time
      // past the second is dropped.
      elapsed += Time.deltaTime;

      if (elapsed > 1f)
      {
          elapsed = 0;
      }
      else
      {
          return;
      }

      if(competitionTimeLabel != null)
          competitionTimeLabel.text = CompetitionManager.updateCompetitionTime();
  }
  /// <summary>
  /// One leaderboard row as sent by the server; LitJson fills the public fields by name.
  /// </summary>
  [System.Serializable]
  public class ScoreRecord
  {
    public string name;
    public int score;
    public string guid;
    public string country_code;

    private string _guid;

    /// <summary>
    /// Returns the player id part of guid and caches it in _guid so the split runs once.
    /// "abc_#$_xyz" gives "abc". Because empty pieces are removed, "_#$_xyz" gives "xyz".
    /// </summary>
    public string getGuid()
    {
      if (_guid == null)
      {
        _guid = guid;

        if (_guid.Contains("_#$_"))
        {
          string[] split = _guid.Split(new string[] { "_#$_" }, System.StringSplitOptions.RemoveEmptyEntries);
          _guid = split[0]; // the new id we need
        }
      }


      return _guid;
    }
  }

  /// <summary>
  /// The parsed server reply. Field names must match the JSON keys. Each *_rank is the local
  /// player's rank in the matching *_scores list, and rank belongs to overall_scores.
  /// </summary>
  [System.Serializable]
  public class ScoreReplay
  {
    public bool succeed;
    public int rank;
    public int easy_rank;
    public int medium_rank;
    public int hard_rank;
    public int multi_rank;
    public int country_rank;
    public int day_rank;
    public int week_rank;
    public int month_rank;
    public int competition_rank;
    public int like_rank;
    public int goal_rank;
    public string country_code;
    public ScoreRecord[] easy_scores;
    public ScoreRecord[] medium_scores;
    public ScoreRecord[] hard_scores;
    public ScoreRecord[] multi_scores;
    public ScoreRecord[] overall_scores;
    public ScoreRecord[] country_scores;
    public ScoreRecord[] day_scores;
    public ScoreRecord[] week_scores;
    public ScoreRecord[] month_scores;
    public ScoreRecord[] competition_scores;
    public ScoreRecord[] like_scores;
    public ScoreRecord[] goal_scores;
  }

  /// <summary>
  /// -1 until a reply is parsed, which makes the rank label show "-".
  /// </summary>
  private int rank = -1;
  /// <summary>
  /// Array for the current LType, set in DoFilling; the panels are drawn from replay in
  /// loadAllScores, not from this field.
  /// </summary>
  private LeaderBoardView2.ScoreRecord[] scores;
  private string country = null;
  /// <summary>
  /// The local user id from ConfigFile, set in DoFilling. loadScores compares it with each row's
  /// raw guid to highlight the player's own rows.
  /// </summary>
  private string guid;
  private ScoreReplay replay;
  private string scrollAxisName = "Mouse ScrollWheel";

  public leaderBoardDifficultyButton2[] difficultyButtons;


  string downloadedScoresText = string.Empty;
  /// <summary>
  /// Guids already registered with the chat client, so checkFriends adds each one only once across
  /// calls, and OnDisable knows what to remove.
  /// </summary>
  private List<string> friends = new List<string>();
  public List<RoomInfo> rooms = new List<RoomInfo>();
  public List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

  /// <summary>
  /// Colour for the player's own rows and the rank label; DoFilling sets it to playerEasyItemColor.
  /// </summary>
  Color myColor;

  /// <summary>
  /// Redraws everything from downloadedScoresText. It must run after that text is set, since with
  /// no text it only pushes the loading screen and returns.
  /// </summary>
  void DoFilling()
  {
    leaderBoardDifficultyButton2.DoSelect();

    if (string.IsNullOrEmpty(downloadedScoresText))
    {
	        var loadingGui = GuiManager.ShowLoadingTopPlayers(this.gameObject);
	        GuiManager.PushGui(loadingGui, this.transform.root.name);
      
      return;
    }


    GuiManager.DestroyLastProgress();

    // The reply may hold several lines; only the first is parsed as JSON, matching the check in
    // startLoading.
    string txt = downloadedScoresText.Split('\n')[0];

    this.replay = LitJson.JsonMapper.ToObject<ScoreReplay>(txt);


    guid = ConfigFile.UserId;
    
    if(replay != null)
      country = this.replay.country_code;

    
    // Set before loadAllScores runs so highlighted rows get this colour rather than the default
    // Color.
    myColor = playerEasyItemColor;

    // Picks the array and rank for the current type; for Competition none of these branches
    // matches, so scores and rank keep earlier values.
    if (LType == LeaderboardType.Country)
    {
      if (replay != null)
      {
        scores = replay.country_scores;
      }

      if (replay != null)
      {
        rank = this.replay.country_rank;
      }

      xpLabel.TextKey = GameData.Current.MYXP.ToString() + " XP";
    }
    else if (LType == LeaderboardType.Daily)
    {
      if (replay != null)
        scores = replay.day_scores;

      if (replay != null)
      {
        this.rank = this.replay.day_rank;
      }

      xpLabel.TextKey = GameData.Current.day_xp.ToString() + "XP";
    }
    else if (LType == LeaderboardType.Weekly)
    {
      if (replay != null)
        scores = replay.week_scores;

      if (replay != null)
      {
          this.rank = this.replay.week_rank;
      }

      xpLabel.TextKey = GameData.Current.week_xp.ToString() + "XP";
    }
    else if (LType == LeaderboardType.Monthly)
    {
      if (replay != null)
      {
          scores = replay.month_scores;
      }
      if (replay != null)
      {
        this.rank = this.replay.month_rank;
      }

      xpLabel.TextKey = GameData.Current.month_xp.ToString() + "XP";
    }
    else if (LType == LeaderboardType.Easy)
    {
      if (replay != null)
        scores = replay.easy_scores;

      if (replay != null)
      {
        this.rank = this.replay.easy_rank;
      }

      xpLabel.TextKey = GameData.Current.ConeEasyCount.ToString() + " cones";
      
    }
    else if (LType == LeaderboardType.Medium)
    {
      if (replay != null)
        scores = replay.medium_scores;

      if (replay != null)
      {
        this.rank = this.replay.medium_rank;
      }
      xpLabel.TextKey = GameData.Current.ConeMediumCount.ToString() + " cones";
    }
    else if (LType == LeaderboardType.Hard)
    {
      if (replay != null)
        scores = replay.hard_scores;

      if (replay != null)
      {
        this.rank = this.replay.hard_rank;
      }

      xpLabel.TextKey = GameData.Current.ConeHardCount.ToString() + " cones";
    }
    else if (LType == LeaderboardType.Overall)
    {
      if (replay != null)
      {
        scores = replay.overall_scores;
        if (replay != null)
        {
          this.rank = this.replay.rank;
        }
      }

      xpLabel.TextKey = GameData.Current.MYXP.ToString() + "XP";
    }
    else if (LType == LeaderboardType.Likes)
    {
      if (replay != null)
        scores = replay.like_scores;

      if (replay != null)
      {
        this.rank = this.replay.like_rank;
      }

      xpLabel.TextKey = GameData.Current.MYXP.ToString() + "XP";
    }
    else if (LType == LeaderboardType.Goals)
    {
      if (replay != null)
        scores = replay.goal_scores;

      if (replay != null)
      {
        this.rank = this.replay.goal_rank;
      }

      xpLabel.TextKey = GameData.Current.GoalCount.ToString() + " goals";
    }

    if (rankLabel)
    {
      rankLabel.TextKey = (rank > 0) ? rank.ToString() : "-";

      rankLabel.color = myColor;
    }

    // Restarting instead of starting again keeps a single fill pass running when replies arrive
    // quickly.
    StopCoroutine("loadAllScores");
    StartCoroutine("loadAllScores");
  }
	
  /// <summary>
  /// Fills every tab's panel from its matching array, not only the visible one, so switching tabs
  /// needs no new request.
  /// </summary>
  IEnumerator loadAllScores()
  {
      if(this.replay != null)
      {
	        for (int i = 0; i < difficultyButtons.Length; i++)
	        {
	            var mode = difficultyButtons[i];

	            if (mode.lType == LeaderboardType.Overall)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.overall_scores);
	            }
	            else if (mode.lType == LeaderboardType.Country)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.country_scores);
	            }
	            else if (mode.lType == LeaderboardType.Daily)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.day_scores);
	            }
	            else if (mode.lType == LeaderboardType.Weekly)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.week_scores);
	            }
	            else if (mode.lType == LeaderboardType.Monthly)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.month_scores);
	            }
	            else if (mode.lType == LeaderboardType.Easy)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.easy_scores);
	            }
	            else if (mode.lType == LeaderboardType.Medium)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.medium_scores);
	            }
	            else if (mode.lType == LeaderboardType.Hard)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.hard_scores);
	            }
	            else if (mode.lType == LeaderboardType.Competition)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.competition_scores);
	            }
	            else if (mode.lType == LeaderboardType.Likes)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.like_scores);
	            }
	            else if (mode.lType == LeaderboardType.Goals)
	            {
	                if (replay != null)
	                    loadScores(mode.offset, replay.goal_scores);
	            }

	            // Waits one frame per panel so the label, texture and avatar updates are spread
	            // over several frames.
	            yield return new WaitForEndOfFrame();
	        }
    }

  }

  /// <summary>
  /// Fills the item icons under offset in the order GetComponentsInChildren returns them, which is
  /// hierarchy order. Row i of the panel gets record i.
  /// </summary>
  void loadScores(GameObject offset, ScoreRecord[] scores)
  {
    // A missing or empty list resets the panel to dashes and default images instead of leaving the
    // previous bundle's rows.
    if (scores == null || scores.Length == 0)
    {
      clearAll(offset);
      return;
    }

    var items = new List<LeaderBoardItemIcon>(offset.GetComponentsInChildren<LeaderBoardItemIcon>());

    if (scores != null)
    {
      for (int i = 0; i < scores.Length; i++)
      {
        ScoreRecord s = scores[i];

        bool isPlayer = guid == s.guid;

		    // Only the first 10 records are drawn, whatever the length of the array.
		    if (i >= 10)
          break;

		    // Shortens the record in the shared replay, so later redraws see the cut name; cutting
		    // again changes nothing.
		    if (s.name != null && s.name.Length > MaxNameLength)
		    {
		        s.name = s.name.Remove(MaxNameLength);
		    }


        GameObject item = items[i].gameObject;
        UILabel label = utiles.findChildByName<UILabel>(item, "scoreLabel");
        label.text = s.score.ToString();
        label.color = isPlayer ? myColor : notPlayerItemColor;

        label = utiles.findChildByName<UILabel>(item, "playerlabel");
        label.text = s.name;
        label.color = isPlayer ? myColor : notPlayerItemColor;

        label = utiles.findChildByName<UILabel>(item, "idLabel");
        // Position shown is 1-based: the first record shows "1".
        label.text = (i + 1).ToString();
        label.color = isPlayer ? myColor : notPlayerItemColor;

        var flag = utiles.findChildByName<UITexture>(item, "flag");
        // Flags load from Resources by country code; a record without one gets the configured
        // default flag.
        if (!string.IsNullOrEmpty(s.country_code))
        {

          flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + s.country_code);
        }
        else
        {
          flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);
        }

        item.name = "player_" + i;

        var gui = items[i];

        gui.lview = this;

        // The profile id uses the split guid from getGuid, while the avatar request just below
        // uses the raw guid.
        gui.CurrentProfileId = s.getGuid();

        gui.LoadAvatarFor(s.guid);

        // Removes a UIPanel found on the row object itself, so the row is drawn by the enclosing
        // panel.
        UIPanel panel = item.GetComponent<UIPanel>();
        if (panel)
        {
          GameObject.DestroyObject(panel);
        }


        // Runs on every fill, so checkChange can refresh join buttons by restarting loadAllScores
        // after room lists change.
        updateJoinWatchButton(gui, s);
      }
    }
  }

  /// <summary>
  /// Shows the row's join/watch button when the chat status says the player is playing in a named
  /// room. That room must be in the current room list, not full, and have a true gameIsPlaying
  /// property.
  /// </summary>
  void updateJoinWatchButton(LeaderBoardItemIcon gui, LeaderBoardView2.ScoreRecord score)
  {
      MemberStatus status;
      // Looks up by the split guid, the same id checkFriends registers with the chat client.
      ChatManager.Instance.playingOnline.TryGetValue(score.getGuid(), out status);
      if (status != null)
      {
          if (status.status == StatusValues.Playing)
          {
              // get the room, make sure it's not full.
              string room = (string) status.message;

              if (utiles.NotNullOrEmpty(room))
              {
                  // Reads the list that the active room backend fills in checkChange; the name,
                  // player count, capacity and custom properties come from matching fields of
                  // either room type.
                  int count = NetworkLobby.UseWebRooms ? webRooms.Count : rooms.Count;
                  for (int i = 0; i < count; i++)
                  {
                      string roomName = !NetworkLobby.UseWebRooms ? rooms[i].name : webRooms[i].GameId;
                      if (roomName == room)
                      {
                          // For web rooms, ActorNr is taken as the player count.
                          int playerCount = !NetworkLobby.UseWebRooms ? rooms[i].playerCount : webRooms[i].ActorNr;
                          int maxPlayers = !NetworkLobby.UseWebRooms ? rooms[i].maxPlayers : webRooms[i].CreateOptions.MaxPlayers;
                          if (playerCount < maxPlayers)
                          {
                              // The property is unboxed straight to bool, so each listed room must
                              // carry a boolean gameIsPlaying.
                              bool gameIsPlaying = (bool)(!NetworkLobby.UseWebRooms
                                  ? rooms[i].customProperties["gameIsPlaying"]
                                  : webRooms[i].CreateOptions.CustomProperties["gameIsPlaying"]);
                              if (gameIsPlaying)
                              {
                                  if (gui.joinWatchButton)
                                  {
                                      gui.joinWatchButton.gameObject.SetActive(true);
                                      if (NetworkLobby.UseWebRooms)
                                      {
                                          gui.joinWatchButton.SetRoom(webRooms[i]);
                                      }
                                      else
                                      {
                                          gui.joinWatchButton.SetRoom(rooms[i]);
                                      }
                                  }
                              }
                          }

                          break;
                      }
                  }
              }
              else
              {
                  if (gui.joinWatchButton)
                  {
                      gui.joinWatchButton.gameObject.SetActive(false);
                  }
              }
          }
          else
          {
              if (gui.joinWatchButton)
              {
                  gui.joinWatchButton.gameObject.SetActive(false);
              }
          }
      }
      else
      {
          if (gui.joinWatchButton)
          {
              gui.joinWatchButton.gameObject.SetActive(false);
          }
      }
  }

  /// <summary>
  /// Blanks the panel of every tab; used before switching bundles.
  /// </summary>
  public void clearAll()
  {
      for (int i = 0; i < difficultyButtons.Length; i++)
      {
          clearAll(difficultyButtons[i].offset);
      }
  }

  /// <summary>
  /// Resets each row to dashes, the non-player colour, the default flag and the default profile
  /// image.
  /// </summary>
  public void clearAll(GameObject off)
  {
    var items = new List<LeaderBoardItemIcon>(off.GetComponentsInChildren<LeaderBoardItemIcon>());
    foreach (LeaderBoardItemIcon v in items)
    {
      GameObject item = v.gameObject;
      UILabel label = utiles.findChildByName<UILabel>(item, "scoreLabel");
      label.text = "-";
      label.color = notPlayerItemColor;

      label = utiles.findChildByName<UILabel>(item, "playerlabel");
      label.text = "-";
      label.color = notPlayerItemColor;

      label = utiles.findChildByName<UILabel>(item, "idLabel");
      label.text = "-";
      label.color = notPlayerItemColor;

      // Looks up the flag texture when the icon has not set it yet, so the next line can use it.
      if (v.flag == null)
        v.fillFlag();

      v.flag.material.mainTexture = Resources.Load<Texture2D>("theme1/HD/flags/flag_" + ConfigFile.defaultFlag);

      v.SetAvatar(Resources.Load<Texture2D>("theme1/HD/Profile"));
    }
  }

  WWW www;

  /// <summary>
  /// Polls the score server forever, about every 10 seconds plus the request time, until it is
  /// stopped by name.
  /// </summary>
  IEnumerator DoFill()
  {
    while (true)
    {
      // This local guid, read from the "GUI" pref, shadows the field, so this loop never changes
      // which rows are highlighted.
      string guid = PlayerPrefsWrapper.GetString("GUI", string.Empty);
      string playerName = PlayerPrefsWrapper.GetString("playerName");
      string socialID = PlayerPrefsWrapper.GetString("SocialID", string.Empty);

			int fetchRetry = 10;
			int fetchServerList = 5;
			int getScoresInterval = 3;
			int fetchScoresInterval = 2;

      WWWForm f = new WWWForm();
      f.AddField("guid", guid);
	    f.AddField("userID",ConfigFile.UserId);

      // The server returns scores for the chosen bundle, so switching tabs must restart this loop
      // with the new value.
      f.AddField("bundle", bundleToUse);
	    f.AddField("version", 3);

      www = RequestManager.Get(ConfigFile.SERVER_URL + "GetScore5",f);

	    Debug.Log("Requesting server for " + ConfigFile.SERVER_URL + "GetScore5");
      yield return www;

			if (www != null && www.isDone)
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
				}
				else
				{
            // see if this version is the same as last, then we don't bother re-render again.
					if (!string.IsNullOrEmpty(www.text) && !www.text.Equals(downloadedScoresText))
					{
						// Only a non-empty reply that differs from the last one is cached and
						// drawn, so unchanged polls cost no UI work.
						downloadedScoresText = www.text;
            

            PlayerPrefsWrapper.SetString(storeInPrefKey(), downloadedScoresText);


						// draw GUI.
						DoFilling();

						yield return new WaitForEndOfFrame();
          }
			  }

				www = null;
      }

      // Also reached after an error, so a failed request is simply retried on the next cycle.
      yield return new WaitForSeconds(10);
    }
  }

	    /// <summary>
	    /// Destroys the whole root object this view sits under, not just this component.
	    /// </summary>
	    void Close(){
	        Destroy (gameObject.transform.root.gameObject);
	    }

	/// <summary>
	/// Photon-only room polling: it waits for the social login, connects if required, and waits in
	/// 0.2-second steps until the client has joined the lobby. It then refreshes rooms every 2
	/// seconds, waiting 1 second at a time while the list is empty.
	/// </summary>
	IEnumerator DoFetchingRooms()
    {
          if (!ingame)
          {
            yield return StartCoroutine(waitLogin());

            if (NetworkLobby.RequireConnection())
            {
              PhotonNetwork.ConnectUsingSettings(NetworkLobby.photonVersion);
            }

            while (!PhotonNetwork.connected)
            {
              yield return new WaitForSeconds(0.2f);
            }

            while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
            {
              yield return new WaitForSeconds(0.2f);
            }

            while (true)
            {
              while (PhotonNetwork.GetRoomList().Length == 0)
              {
                yield return new WaitForSeconds(1);
              }

              checkChange();

              yield return new WaitForSeconds(2);
            }
          }
    }

   /// <summary>
   /// Called by the room polling or the web-room callback; refreshes the room list for the active
   /// backend, registers new chat friends and redraws the panels so join buttons match the rooms.
   /// </summary>
   void checkChange()
   {
     if (NetworkLobby.UseWebRooms)
     {
         NetworkLobby.getSortedRoomsList(ref webRooms, null);
     }
     else
     {
         NetworkLobby.getSortedRoomsList(ref rooms, null);
     }

     checkFriends();

     StopCoroutine("loadAllScores");
     StartCoroutine("loadAllScores");
  }



   /// <summary>
   /// Collects the ids from nine score lists that are not yet in friends and adds them to the chat
   /// client in one call. Their status then fills playingOnline, which updateJoinWatchButton reads.
   /// </summary>
   void checkFriends()
   {
     if (replay == null) return;
     
     if (ChatManager.Instance != null && ChatManager.Instance.chatClient != null)
     {
       List<string> newFriends = new List<string>();
       for (int j = 0; j < replay.overall_scores.Length; j++)
       {
         string m = replay.overall_scores[j].getGuid();
         if (!friends.Contains(m))
         {
           newFriends.Add(m);
         }
       }

         for (int j = 0; j < replay.country_scores.Length; j++)
         {
             string m = replay.country_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.day_scores.Length; j++)
         {
             string m = replay.day_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.like_scores.Length; j++)
         {
             string m = replay.like_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.month_scores.Length; j++)
         {
             string m = replay.month_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.goal_scores.Length; j++)
         {
             string m = replay.goal_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.easy_scores.Length; j++)
         {
             string m = replay.easy_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.medium_scores.Length; j++)
         {
             string m = replay.medium_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         for (int j = 0; j < replay.hard_scores.Length; j++)
         {
             string m = replay.hard_scores[j].getGuid();
             if (!friends.Contains(m))
             {
                 newFriends.Add(m);
             }
         }

         // friends grows only after AddFriends has been called, so a later call skips these ids.
         if (newFriends.Count > 0)
         {
           ChatManager.Instance.chatClient.AddFriends(newFriends.ToArray());
           friends.AddRange(newFriends);
         }
       }
       else
       {
         Debug.LogError("chat is nut ready ");
       }

     }


  /// <summary>
  /// Polls every 4 seconds until the platform social user is authenticated; with no login, it never
  /// ends.
  /// </summary>
  IEnumerator waitLogin()
  {
    while (true)
    {
      if (Social.localUser.authenticated)
      {
        yield break;
      }

      yield return new WaitForSeconds(4);
    }
  }

    public ChatClient chatClient = null;
}
