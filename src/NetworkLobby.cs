using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using LitJson;
using UnityEngine;

/// <summary>
/// The multiplayer lobby on Photon: connects, lists and sorts rooms (Photon's list, or the web
/// rooms the game server keeps when UseWebRooms), creates rooms from the chosen settings, starts
/// the game for everyone in the room, shares pings, ranks the players and keeps the server clock.
/// Lives on a scene object (given a PhotonView if it has none) and stays across scenes; a second
/// one is dropped.
/// </summary>
public class NetworkLobby : Photon.MonoBehaviour
{
	public static NetworkLobby Instance;

	/// <summary>Multiplayer version from the server config; -1 while offline. Rooms of other versions cannot be joined.</summary>
	public static double version = -1;
	/// <summary>Photon game version: every client shares one lobby, the room's "version" property separates them.</summary>
	public static string photonVersion = "1.0";
	public static bool UseWebRooms = false;
	public static WebRoomInfo WebRoom;
	public static bool isPro = false;
	public static string guiState = string.Empty;
	public static bool FindingBestRegion = false;
	public static bool EnableSwitchMasterServer = false;
	/// <summary>Find-match rank ranges and retries, from the server config.</summary>
	public static float Range1 = 100f;
	public static float Range2 = 500f;
	public static float Range3 = 1000f;
	public static int FindMatchRangRetryCount = 3;

	/// <summary>Spectator places a race room has beyond its racing places.</summary>
	const int watcherPlaces = 4;

	public string state = string.Empty;
	public List<string> IgnoreRooms = new List<string>();
	public float gameStartTime;

	bool loading = false;
	string region = string.Empty;
	Dictionary<string, int> playerPings = new Dictionary<string, int>();

	static long serverTimeOffset;
	static List<WebRoomInfo> webRooms = new List<WebRoomInfo>();
	static event Action webRoomsUpdated;
	static Coroutine webRoomsFetching;

	public bool isLoading
	{
		get { return loading; }
	}

	/// <summary>Game server clock in ms (the local clock until getServerTime has answered).</summary>
	public static long ServerTime
	{
		get { return LocalTime + serverTimeOffset; }
	}

	public static long ServerTimeSeconds
	{
		get { return ServerTime / 1000L; }
	}

	static long LocalTime
	{
		get { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; }
	}

	public static string DevicePlatform
	{
		get { return Application.platform.ToString(); }
	}

	/// <summary>Host of the game server, for the legacy master-server ping.</summary>
	public static string MASTER_IP
	{
		get
		{
			Uri uri;
			return Uri.TryCreate(ConfigFile.SERVER_URL, UriKind.Absolute, out uri) ? uri.Host : string.Empty;
		}
	}

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		if (GetComponent<PhotonView>() == null)
		{
			gameObject.AddComponent<PhotonView>().viewID = 1;
		}
	}

	void Start()
	{
		if (EnableSwitchMasterServer)
		{
			StartCoroutine("FindBestRegion");
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public static bool IsMultiplayer()
	{
		return PhotonNetwork.connected && PhotonNetwork.room != null;
	}

	/// <summary>True when Photon has to be connected before anything else.</summary>
	public static bool RequireConnection()
	{
		ClientState s = PhotonNetwork.connectionStateDetailed;
		return s == ClientState.PeerCreated || s == ClientState.Disconnected;
	}

	public static void Connect()
	{
		if (RequireConnection())
		{
			PhotonNetwork.playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
			PhotonNetwork.ConnectUsingSettings(photonVersion);
		}
	}

	/// <summary>Connects to the region a web room lives in.</summary>
	public static void Connect(string regionCode)
	{
		if (Instance != null)
			Instance.region = regionCode;
		Connect();
	}

	/// <summary>Region search: the cloud answers from one region, so the search ends at once.</summary>
	IEnumerator FindBestRegion()
	{
		FindingBestRegion = true;
		yield return null;
		region = CloudRegionCode.eu.ToString();
		FindingBestRegion = false;
	}

	/// <summary>Signal bars (0..3) for a region, from the round-trip time.</summary>
	public static int GetSignalStrength(string regionCode)
	{
		int ping = PhotonNetwork.GetPing();
		if (ping < 100) return 3;
		if (ping < 200) return 2;
		if (ping < 300) return 1;
		return 0;
	}

	#region states
	public void NextState(string next)
	{
		state = next;
		switch (next)
		{
		case "InitState":
			loading = false;
			StopCoroutine("DoStartGame");
			break;
		case "EndState":
			if (PhotonNetwork.inRoom)
				PhotonNetwork.LeaveRoom();
			break;
		case "CreateHostState":
		case "JointHostState":
			Connect();
			break;
		case "DoStartGame":
			StartCoroutine("DoStartGame");
			break;
		}
	}

	/// <summary>The master client marks the room as playing and tells everyone to load the track.</summary>
	IEnumerator DoStartGame()
	{
		if (!PhotonNetwork.isMasterClient)
			yield break;
		string track = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
		if (string.IsNullOrEmpty(track))
			track = TrackListData.Instance.tracks[0].name;
		Hashtable roomProps = new Hashtable();
		roomProps["gameTrack"] = track;
		roomProps["gameIsPlaying"] = true;
		PhotonNetwork.room.SetCustomProperties(roomProps, null, UseWebRooms);
		Hashtable playerProps = new Hashtable();
		playerProps["gameStarted"] = true;
		PhotonNetwork.player.SetCustomProperties(playerProps);
		photonView.RPC("StartGameRPC", PhotonTargets.All, track, (float)PhotonNetwork.time);
	}

	[PunRPC]
	void StartGameRPC(string track, float startTime)
	{
		PhotonNetwork.player.customProperties["gameStarted"] = true;
		StartCoroutine(LoadLevel(track, 1, startTime));
	}
	#endregion

	#region rooms
	/// <summary>
	/// Creates a room on the track with the settings the create screen saved, connecting first when
	/// needed; ends once the creation is requested.
	/// </summary>
	public IEnumerator Create_Room(string track)
	{
		state = "DoConnect";
		while (FindingBestRegion)
			yield return null;
		Connect();
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby && PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
			yield return new WaitForSeconds(0.2f);

		TrackData trackData = TrackListData.GetDataOf(track);
		bool soccer = track == "SoccerDrift";
		string roomType = soccer ? "Soccer" : GameManager.roomType;
		int racers = PlayerPrefsWrapper.GetInt("multiplayerMaxPlayers", trackData != null ? trackData.maxPlayers : 8);
		bool race = roomType != "Free" && roomType != "Soccer";

		Hashtable props = new Hashtable();
		props["playerName"] = PlayerPrefsWrapper.GetString("playerName", PhotonNetwork.playerName);
		props["Country"] = ChatManager.MyCountry;
		props["version"] = version;
		props["gameTrack"] = track;
		props["gameIsPlaying"] = false;
		props["RoomType"] = roomType;
		props["room_password"] = PlayerPrefsWrapper.GetString("room_password", string.Empty);
		props["cycle_map"] = PlayerPrefsWrapper.GetString("room_cycle_maps", "false");
		props["proMode"] = isPro;
		props["gameMode"] = GameManager.gameMode;
		props["hasClub"] = DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null;
		props["sessionIsBlocked"] = false;
		if (race)
		{
			props["MaxPlayers"] = racers;
			props["PlayersCount"] = 1;
		}

		SetMyProperties();
		bool requested = PhotonNetwork.CreateRoom(null, true, true, race ? racers + watcherPlaces : racers, props, new string[] { "playerName", "Country", "version", "gameTrack", "gameIsPlaying", "RoomType", "room_password", "proMode", "hasClub", "sessionIsBlocked", "MaxPlayers", "PlayersCount" });
		if (!requested)
			yield break;
		// Ends with the request sent, as RoomJoiner does after JoinRoom: the room's screen the
		// caller opens then gets OnJoinedRoom like every room member.
		guiState = "CreateRoom";
	}

	/// <summary>The player's identity as the other players read it from the room.</summary>
	static void SetMyProperties()
	{
		PhotonNetwork.player.customProperties["version"] = version;
		PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
		PhotonNetwork.player.customProperties["rank"] = GameData.Current != null ? (float)GameData.Current.rank : 0f;
		PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
		PhotonNetwork.player.customProperties["Country"] = ChatManager.MyCountry;
		if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
			PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
		Hashtable synced = new Hashtable();
		synced["CarID"] = CarInformations.GetSelectedCarID();
		synced["platform"] = DevicePlatform;
		PhotonNetwork.player.SetCustomProperties(synced);
	}

	public static bool IsRoomsListEmpty()
	{
		return UseWebRooms ? webRooms.Count == 0 : PhotonNetwork.GetRoomList().Length == 0;
	}

	/// <summary>
	/// The rooms to list: those not ignored and matching the filter (host name or track), own
	/// version first, then rooms with free places, then the fullest.
	/// </summary>
	public static void getSortedRoomsList(ref List<RoomInfo> rooms, string filter = null)
	{
		List<string> ignore = Instance != null ? Instance.IgnoreRooms : new List<string>();
		rooms = PhotonNetwork.GetRoomList()
			.Where(r => !ignore.Contains(r.name) && Matches(filter, r.customProperties["playerName"], r.customProperties["gameTrack"]))
			.OrderBy(r => SameVersion(r.customProperties["version"]) ? 0 : 1)
			.ThenBy(r => r.playerCount < r.maxPlayers ? 0 : 1)
			.ThenByDescending(r => r.playerCount)
			.ToList();
	}

	public static void getSortedRoomsList(ref List<WebRoomInfo> rooms, string filter = null)
	{
		List<string> ignore = Instance != null ? Instance.IgnoreRooms : new List<string>();
		rooms = webRooms
			.Where(r => r.CreateOptions != null && r.CreateOptions.CustomProperties != null && !ignore.Contains(r.GameId))
			.Where(r => Matches(filter, Prop(r, "playerName"), Prop(r, "gameTrack")))
			.OrderBy(r => SameVersion(Prop(r, "version")) ? 0 : 1)
			.ThenBy(r => r.ActorNr < r.CreateOptions.MaxPlayers ? 0 : 1)
			.ThenByDescending(r => r.ActorNr)
			.ToList();
	}

	static object Prop(WebRoomInfo r, string key)
	{
		object v;
		return r.CreateOptions.CustomProperties.TryGetValue(key, out v) ? v : null;
	}

	static bool Matches(string filter, object hostName, object track)
	{
		if (string.IsNullOrEmpty(filter))
			return true;
		string f = filter.Trim().ToLower();
		return (hostName != null && hostName.ToString().ToLower().Contains(f)) || (track != null && track.ToString().ToLower().Contains(f));
	}

	static bool SameVersion(object roomVersion)
	{
		return roomVersion != null && Convert.ToDouble(roomVersion) == version;
	}

	static object RoomProp(RoomInfo room, WebRoomInfo webRoom, string key)
	{
		if (UseWebRooms ? webRoom == null : room == null)
			return null;
		return UseWebRooms ? Prop(webRoom, key) : room.customProperties[key];
	}

	public static bool IsRoomPasswordProtected(RoomInfo room, WebRoomInfo webRoom)
	{
		return !string.IsNullOrEmpty(RoomProp(room, webRoom, "room_password") as string);
	}

	public static bool IsRoomPasswordEquals(RoomInfo room, WebRoomInfo webRoom, string password)
	{
		string roomPassword = RoomProp(room, webRoom, "room_password") as string;
		return string.IsNullOrEmpty(roomPassword) || roomPassword == password;
	}

	public static bool IsRoomSoccer(RoomInfo room, WebRoomInfo webRoom)
	{
		return (RoomProp(room, webRoom, "RoomType") as string) == "Soccer" || (RoomProp(room, webRoom, "gameTrack") as string) == "SoccerDrift";
	}
	#endregion

	#region web rooms
	/// <summary>Polls the game server's room list every 2 s while anyone listens; the callback runs after each answer.</summary>
	public static void DoFetchingWebRooms(Action onUpdate)
	{
		webRoomsUpdated -= onUpdate;
		webRoomsUpdated += onUpdate;
		if (webRoomsFetching == null && Instance != null)
			webRoomsFetching = Instance.StartCoroutine(Instance.FetchWebRooms());
	}

	public static void StopFetchingWebRooms(Action onUpdate)
	{
		webRoomsUpdated -= onUpdate;
		if (webRoomsUpdated == null && webRoomsFetching != null && Instance != null)
		{
			Instance.StopCoroutine(webRoomsFetching);
			webRoomsFetching = null;
		}
	}

	IEnumerator FetchWebRooms()
	{
		while (true)
		{
			WWWForm form = new WWWForm();
			form.AddField("version", version.ToString());
			form.AddField("bundle", GameConfig.bundleIdentifier);
			WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "get_web_rooms.jsp", form);
			yield return w;
			if (string.IsNullOrEmpty(w.error))
			{
				try
				{
					WebRooms reply = JsonMapper.ToObject<WebRooms>(w.text);
					webRooms = reply.Rooms != null ? reply.Rooms.ToList() : new List<WebRoomInfo>();
				}
				catch (JsonException e)
				{
					Debug.LogError("web rooms parse error " + e.Message);
				}
				if (webRoomsUpdated != null)
					webRoomsUpdated();
			}
			yield return new WaitForSeconds(2f);
		}
	}
	#endregion

	#region server time
	public class ServerTimeReply
	{
		public string serverTime;
		public string error;
	}

	/// <summary>Asks the game server for its clock; ServerTime follows it from then on.</summary>
	public static IEnumerator getServerTime()
	{
		WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "get_server_time.jsp");
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
			yield break;
		try
		{
			ServerTimeReply reply = JsonMapper.ToObject<ServerTimeReply>(w.text);
			long serverMs;
			if (string.IsNullOrEmpty(reply.error) && long.TryParse(reply.serverTime, out serverMs))
				serverTimeOffset = serverMs - LocalTime;
		}
		catch (JsonException e)
		{
			Debug.LogError("server time parse error " + e.Message);
		}
	}
	#endregion

	#region players
	[PunRPC]
	void setPlayerPing(PhotonPlayer player, string playerName, int ping)
	{
		playerPings[player != null ? player.ID.ToString() : playerName] = ping;
	}

	public int GetPlayerPing(PhotonPlayer player, string playerName)
	{
		int ping;
		return playerPings.TryGetValue(player != null ? player.ID.ToString() : playerName, out ping) ? ping : 0;
	}

	/// <summary>The room's players by "score", lowest first: the winner is last; watchers (-1) come first.</summary>
	public List<PhotonPlayer> GetRanking()
	{
		return PhotonNetwork.playerList.OrderBy(p => p.customProperties["score"] is int ? (int)p.customProperties["score"] : 0).ThenByDescending(p => p.ID).ToList();
	}

	/// <summary>The master keeps the room's racer count for the room list.</summary>
	void UpdatePlayersCount()
	{
		if (!PhotonNetwork.isMasterClient || !PhotonNetwork.room.customProperties.ContainsKey("PlayersCount"))
			return;
		Hashtable props = new Hashtable();
		props["PlayersCount"] = PhotonNetwork.playerList.Count(p => !(p.customProperties["watcher"] is bool && (bool)p.customProperties["watcher"]));
		PhotonNetwork.room.SetCustomProperties(props, null, UseWebRooms);
	}

	/// <summary>The master's racer limit for a race room, as the room list and joiners read it.</summary>
	public void SetMaxPlayers(int racers)
	{
		if (!PhotonNetwork.isMasterClient || !PhotonNetwork.room.customProperties.ContainsKey("MaxPlayers"))
			return;
		Hashtable props = new Hashtable();
		props["MaxPlayers"] = racers;
		PhotonNetwork.room.SetCustomProperties(props, null, UseWebRooms);
	}
	#endregion

	#region level loading
	/// <summary>Loads the game's track with Photon's queue paused until OnLevelLoaded.</summary>
	public IEnumerator LoadLevel(string track, int prefix, float startTime)
	{
		loading = true;
		state = "DoStartGame";
		gameStartTime = startTime;
		PhotonNetwork.isMessageQueueRunning = false;
		PhotonNetwork.SetLevelPrefix(prefix);
		ProgressLoadingMultiLevel.loadLevel(track);
		while (loading)
			yield return null;
	}

	public void OnLevelLoaded()
	{
		loading = false;
		PhotonNetwork.isMessageQueueRunning = true;
	}
	#endregion

	#region Photon callbacks
	void OnJoinedRoom()
	{
		SetMyProperties();
		UpdatePlayersCount();
	}

	/// <summary>Watching was for the room left: the next room is joined as a racer unless it is full.</summary>
	void OnLeftRoom()
	{
		PhotonNetwork.player.customProperties.Remove("watcher");
		PhotonNetwork.player.customProperties.Remove("score");
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		UpdatePlayersCount();
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		UpdatePlayersCount();
	}

	void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		Debug.LogWarning("OnPhotonJoinRoomFailed " + codeAndMsg[1]);
		state = string.Empty;
		GuiManager.DestroyLastProgress();
		GuiManager.CannotFindRoom();
	}

	void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		Debug.LogWarning("OnPhotonCreateRoomFailed " + codeAndMsg[1]);
		state = string.Empty;
	}

	/// <summary>A connection lost (or left) during a game returns to the garage.</summary>
	void OnDisconnectedFromPhoton()
	{
		loading = false;
		PhotonNetwork.isMessageQueueRunning = true;
		state = string.Empty;
		if (!NetworkChecker.IsGarage(Application.loadedLevelName) && Application.loadedLevelName != "SplashScene")
			ProgressLoadingLevel.loadLevel(NetworkChecker.sceneToLoad, false);
	}
	#endregion
}
