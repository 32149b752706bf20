using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Online game controller, on MAIN beside GameSession (it answers the RPCs GameSession sends through
/// its PhotonView). Each player creates its own car and tells the others to create it too; a cone
/// taken by a car is reported by the car's owner and the master places the next one; scores are the
/// "score" player property, rally times "rallytime", football goals the room's team scores. The
/// round is timed with real time and the master ends it for everybody.
/// </summary>
public class InitializeMultiplayerTimeTrialMode : Photon.MonoBehaviour
{
	internal static InitializeMultiplayerTimeTrialMode instance;

	/// <summary>Distance between the start places of the players.</summary>
	public float spawnSpacing = 4f;

	/// <summary>Distance of a football team's start places from the centre spot.</summary>
	public float footballSpawnDistance = 20f;

	private GameSession session;

	private bool gameOverSent;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		session = GameSession.instance;
	}

	private GameSession Session
	{
		get
		{
			if (session == null)
			{
				session = GameSession.instance;
			}
			return session;
		}
	}

	#region Start of a round
	/// <summary>The master opens the round: team scores back to zero.</summary>
	public void PreStartMultiplayerMode()
	{
		if (!PhotonNetwork.isMasterClient || PhotonNetwork.room == null)
		{
			return;
		}
		Hashtable props = new Hashtable();
		props["RedTeamScore"] = 0;
		props["BlueTeamScore"] = 0;
		PhotonNetwork.room.SetCustomProperties(props, null, NetworkLobby.UseWebRooms);
	}

	/// <summary>
	/// Sets up this player for the round (a watcher gets no car), then starts the session; the
	/// countdown follows in StartMultiGame.
	/// </summary>
	public void Init()
	{
		Session.isMulti = true;
		gameOverSent = false;
		StopCoroutine("InitRoutine");
		StartCoroutine("InitRoutine");
	}

	private IEnumerator InitRoutine()
	{
		GameSession s = Session;
		if (GameManager.IsFullReplay)
		{
			yield break;
		}
		SetMyProperties();
		if (FootballGameController.Instance != null)
		{
			ChooseTeam();
			CreateBall();
		}
		if (!s.isWatcher)
		{
			if (s.PlayerCar == null)
			{
				CreateCarAction action = s.CreateCar(s.carModel, s.mainCarId, SpawnPosition(), s.spawnPosition.forward, false, MyName(), MyCountry(), NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate, DriverCustomizer.DriverBodyTexture, MyHelmet(), MyFlag(), string.Empty);
				// The car is loaded in the background by the action.
				while (action != null && action.car == null)
				{
					yield return null;
				}
				if (action == null)
				{
					yield break;
				}
				NetworkRigidbody car = action.car;
				car.IsPlayer = true;
				s.PlayerCar = car.gameObject;
				yield return StartCoroutine(car.SetMultiplayerInfo());
				SendMyCar(null);
			}
			else
			{
				s.rigidPlayer.Teleport(SpawnPosition(), Quaternion.LookRotation(s.spawnPosition.forward));
				s.rigidPlayer.Reset(true);
			}
			s.Init();
			if (FootballGameController.Instance != null)
			{
				SetFootballCarPos(s.rigidPlayer);
			}
		}
		else
		{
			s.ShowGUI();
		}
		Hashtable loaded = new Hashtable();
		loaded["levelIsLoaded"] = true;
		PhotonNetwork.player.SetCustomProperties(loaded);
		s.SessionStart();
	}

	/// <summary>
	/// Runs from SessionStartAction: the intro ends as offline (PlayMakerProxy.StopFlyBy puts the
	/// camera back on the car and runs the 3-2-1-Go, which calls the session's startGame).
	/// A watcher has no car to put the camera on: the round starts for him at once.
	/// </summary>
	public void StartMultiGame()
	{
		PlayMakerProxy proxy = PlayMakerProxy.Instance;
		if (proxy != null && !Session.isWatcher)
		{
			proxy.StopFlyBy();
		}
		else
		{
			Session.startGame();
		}
	}

	/// <summary>From the session's startGame: the clock starts and the master places the first cone.</summary>
	public void StartMultiplayerMode()
	{
		GameSession s = Session;
		s.gameStarted = true;
		s.lastTime = s.startTime = Time.realtimeSinceStartup;
		s.SetTime(s.gameTime);
		if (FootballGameController.Instance != null)
		{
			s.updateTeamRank();   // football shows the team boards, not the player ranking
			return;
		}
		if (PhotonNetwork.isMasterClient && !s.isFreeMode)
		{
			SpawnNextCone();
		}
		s.updateRankLabel();
	}
	#endregion

	#region Clock
	void Update()
	{
		GameSession s = Session;
		if (s == null || s.IsReplay || !s.gameStarted || s.isGameOver || s.isFreeMode)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		s.totalTime = now - s.startTime;
		if (now - s.lastTime >= 1f)
		{
			s.SetTime(s.gameTime - 1f);
			s.lastTime = now;
		}
		// The master ends the round for everybody.
		if (s.gameTime <= 0f && PhotonNetwork.isMasterClient && !gameOverSent)
		{
			gameOverSent = true;
			photonView.RPC("ShowGameOver", PhotonTargets.All);
		}
	}
	#endregion

	#region Cars
	private Vector3 SpawnPosition()
	{
		Transform sp = Session.spawnPosition;
		int index = 0;
		PhotonPlayer[] players = PhotonNetwork.playerList;
		for (int i = 0; i < players.Length; i++)
		{
			if (players[i].isLocal)
			{
				index = i;
			}
		}
		return sp.position + sp.right * spawnSpacing * index;
	}

	private static string MyName()
	{
		return PlayerPrefsWrapper.GetString("playerName", PhotonNetwork.playerName);
	}

	private static string MyCountry()
	{
		string country = PlayerPrefsWrapper.GetString("car_CountryCode");
		if (string.IsNullOrEmpty(country))
		{
			country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
		}
		return country;
	}

	private static string MyHelmet()
	{
		return PlayerPrefsWrapper.GetString("driver_helmet_texture", "standardhelmet");
	}

	private static string MyFlag()
	{
		return "theme1/HD/flags/flag_" + MyCountry();
	}

	/// <summary>Tells the others (or one new player) to create this player's car.</summary>
	private void SendMyCar(PhotonPlayer to)
	{
		GameSession s = Session;
		if (s.rigidPlayer == null || !PhotonNetwork.inRoom)
		{
			return;
		}
		Transform t = s.PlayerCar.transform;
		object[] args = new object[] { s.carModel, s.rigidPlayer.sessionId, t.position, t.forward, MyName(), MyCountry(), NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate, DriverCustomizer.DriverBodyTexture, MyHelmet(), MyFlag() };
		if (to == null)
		{
			photonView.RPC("CreateRemoteCar", PhotonTargets.Others, args);
		}
		else
		{
			photonView.RPC("CreateRemoteCar", to, args);
		}
	}

	[PunRPC]
	void CreateRemoteCar(string prefab, int carId, Vector3 pos, Vector3 forward, string playerName, string country, string npArea, string npCode, string npNumber, string body, string helmet, string flag, PhotonMessageInfo info)
	{
		CreateCarAction action = Session.CreateCar(prefab, carId, pos, forward, false, playerName, country, npArea, npCode, npNumber, body, helmet, flag, string.Empty);
		if (action != null)
		{
			StartCoroutine(OwnRemoteCar(action, info.sender));
		}
	}

	/// <summary>The replica belongs to the player who sent it: NetworkRigidbody.Get finds it and it lives while its owner is in the room.</summary>
	private IEnumerator OwnRemoteCar(CreateCarAction action, PhotonPlayer sender)
	{
		while (action.car == null)
		{
			yield return null;
		}
		action.car.owner = sender;
	}

	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if (!enabled)
		{
			return;
		}
		SendMyCar(player);
		// The newcomer gets the cone where it is now.
		GameSession s = Session;
		if (PhotonNetwork.isMasterClient && s.nextCone != null && s.gameStarted)
		{
			photonView.RPC("SpawnCone", player, s.nextCone.transform.position, s.nextCone.transform.forward);
		}
	}

	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (!enabled)
		{
			return;
		}
		NetworkRigidbody car = NetworkRigidbody.Get(player);
		if (car != null)
		{
			Session.DestroyCar(car.sessionId);
		}
		Session.updateRankLabel();
	}

	private static void SetMyProperties()
	{
		Hashtable props = new Hashtable();
		if (!GameManager.isWatcher)
		{
			props["score"] = 0;
		}
		props["rallytime"] = 0.0;
		PhotonNetwork.player.SetCustomProperties(props);
	}
	#endregion

	#region Cones
	/// <summary>Sent by ItemsDesc when a car takes the cone; only the car's owner reports it.</summary>
	void coneCollected(NetworkRigidbody player)
	{
		if (!enabled || !NetworkLobby.IsMultiplayer() || player == null || !player.IsMine || Session.isGameOver)
		{
			return;
		}
		player.ConeCollected++;
		Hashtable props = new Hashtable();
		props["score"] = player.ConeCollected;
		PhotonNetwork.player.SetCustomProperties(props);
		Session.countLabel.text = ": " + player.ConeCollected;
		player.ConeIsCollectedByMe(PhotonNetwork.playerList.Length);
		photonView.RPC("ConeCollectedBy", PhotonTargets.Others, PhotonNetwork.player);
		if (PhotonNetwork.isMasterClient)
		{
			SpawnNextCone();
		}
		Session.updateRankLabel();
	}

	[PunRPC]
	void ConeCollectedBy(PhotonPlayer player)
	{
		GameSession s = Session;
		NetworkRigidbody car = NetworkRigidbody.Get(player);
		if (car != null)
		{
			car.ConeCollected++;
			car.ConeIsCollectedByOther(PhotonNetwork.playerList.Length);
		}
		if (s.nextConePickable != null)
		{
			s.nextConePickable.visible = false;
		}
		if (PhotonNetwork.isMasterClient)
		{
			SpawnNextCone();
		}
		s.updateRankLabel();
	}

	/// <summary>The master places the next cone for everybody.</summary>
	private void SpawnNextCone()
	{
		GameSession s = Session;
		Vector3 position = s.getRandomConePos();
		Vector3 direction = s.coneSpawnPoint != null ? s.coneSpawnPoint.up : Vector3.up;
		if (ConeLocator.all.Count > 0)
		{
			ConeLocator.GetPointOnMesh(ref position, ref direction);
			position.y += 0.075f;
		}
		// SpawnCone is a coroutine: it runs here and is sent to the others.
		photonView.RPC("SpawnCone", PhotonTargets.Others, position, direction);
		s.StartCoroutine(s.SpawnCone(position, direction));
	}
	#endregion

	#region Rally, likes, hats
	/// <summary>A dune or hill run finished: the best (lowest) time is kept in "rallytime".</summary>
	public void SaveRallyTime(float time)
	{
		if (time <= 0f || PhotonNetwork.player == null)
		{
			return;
		}
		double best = 0.0;
		object old = PhotonNetwork.player.customProperties.ContainsKey("rallytime") ? PhotonNetwork.player.customProperties["rallytime"] : null;
		if (old is double)
		{
			best = (double)old;
		}
		if (best > 0.0 && best <= time)
		{
			return;
		}
		if (Session != null && Session.rigidPlayer != null)
		{
			Session.rigidPlayer.RallyTime = time;
		}
		if (!PhotonNetwork.inRoom)
		{
			PhotonNetwork.player.customProperties["rallytime"] = (double)time;
			return;
		}
		Hashtable props = new Hashtable();
		props["rallytime"] = (double)time;
		PhotonNetwork.player.SetCustomProperties(props);
	}

	/// <summary>A watcher likes the car it follows; the car's owner is told.</summary>
	public void Like(NetworkRigidbody car)
	{
		if (car == null || car.owner == null)
		{
			return;
		}
		string id = car.owner.customProperties.ContainsKey("ID") ? (string)car.owner.customProperties["ID"] : string.Empty;
		string bundle = car.owner.customProperties.ContainsKey("bundle") ? (string)car.owner.customProperties["bundle"] : GameConfig.bundleIdentifier;
		GameData.LikeUsed(id, bundle);
		photonView.RPC("IGotLike", car.owner, PlayerPrefsWrapper.GetString("playerName", string.Empty), GameConfig.bundleIdentifier);
	}

	[PunRPC]
	void IGotLike(string fromName, string bundle)
	{
		if (Session.rigidPlayer != null)
		{
			Session.rigidPlayer.likes++;
		}
		GuiManager.ShowCustomMessage(fromName + " likes your drift!");
	}

	[PunRPC]
	void IHitHat(PhotonPlayer player, int hats)
	{
		NetworkRigidbody car = NetworkRigidbody.Get(player);
		if (car != null)
		{
			car.HatsOff = hats;
		}
	}
	#endregion

	#region Football
	/// <summary>A new player joins the team with fewer players (red on a tie).</summary>
	private static void ChooseTeam()
	{
		if (GameManager.isWatcher || PhotonNetwork.player.customProperties.ContainsKey("FootballTeam"))
		{
			return;
		}
		int red = 0;
		int blue = 0;
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			if (p.isLocal || !p.customProperties.ContainsKey("FootballTeam"))
			{
				continue;
			}
			FootballTeam t = (FootballTeam)(int)p.customProperties["FootballTeam"];
			if (t == FootballTeam.Red)
				red++;
			else if (t == FootballTeam.Blue)
				blue++;
		}
		Hashtable props = new Hashtable();
		props["FootballTeam"] = (int)(blue < red ? FootballTeam.Blue : FootballTeam.Red);
		PhotonNetwork.player.SetCustomProperties(props);
	}

	/// <summary>The master puts the ball on the centre spot for everybody.</summary>
	private static void CreateBall()
	{
		if (NetworkBall.MyBall != null || !PhotonNetwork.isMasterClient)
		{
			return;
		}
		GameObject ball = PhotonNetwork.Instantiate("SoccerBall", FootballGameController.Instance.CenterSpawn.position, Quaternion.identity, 0);
		if (ball != null)
		{
			ball.name = "SoccerBall";
			NetworkBall.MyBall = ball.GetComponent<NetworkBall>();
		}
	}

	/// <summary>
	/// On the master: the ball is in goal. The team that does not own the goal scores (an own goal
	/// counts for the other side too) and everybody is told.
	/// </summary>
	public void GotFootballGoal(FootballGoal goal)
	{
		if (goal == null || PhotonNetwork.room == null)
		{
			return;
		}
		PhotonPlayer scorer = NetworkBall.lastBallHitted != null ? NetworkBall.lastBallHitted.photonView.owner : null;
		Hashtable room = PhotonNetwork.room.customProperties;
		int red = room.ContainsKey("RedTeamScore") ? (int)room["RedTeamScore"] : 0;
		int blue = room.ContainsKey("BlueTeamScore") ? (int)room["BlueTeamScore"] : 0;
		if (goal.Team == FootballTeam.Red)
			blue++;
		else
			red++;
		Hashtable props = new Hashtable();
		props["RedTeamScore"] = red;
		props["BlueTeamScore"] = blue;
		PhotonNetwork.room.SetCustomProperties(props, null, NetworkLobby.UseWebRooms);
		photonView.RPC("FootballGoalScored", PhotonTargets.All, (int)goal.Team, scorer, PhotonNetwork.TimeInMilliSeconds);
	}

	[PunRPC]
	void FootballGoalScored(int goalTeam, PhotonPlayer scorer, int serverTime)
	{
		FootballGameController fc = FootballGameController.Instance;
		if (fc == null)
		{
			return;
		}
		FootballGoal goal = (FootballTeam)goalTeam == FootballTeam.Red ? fc.redGoal : fc.blueGoal;
		if (goal != null)
		{
			goal.GotFootballGoalV2(scorer, true, serverTime);
		}
		Hashtable room = PhotonNetwork.room.customProperties;
		int red = room.ContainsKey("RedTeamScore") ? (int)room["RedTeamScore"] : 0;
		int blue = room.ContainsKey("BlueTeamScore") ? (int)room["BlueTeamScore"] : 0;
		fc.UpdateScoreBoard(blue, red);
		Session.updateTeamRank();
	}

	/// <summary>Puts the car on its team's half, facing the centre spot.</summary>
	public void SetFootballCarPos(NetworkRigidbody car)
	{
		FootballGameController fc = FootballGameController.Instance;
		if (car == null || fc == null || fc.CenterSpawn == null)
		{
			return;
		}
		FootballTeam team = FootballTeam.None;
		if (PhotonNetwork.player.customProperties.ContainsKey("FootballTeam"))
		{
			team = (FootballTeam)(int)PhotonNetwork.player.customProperties["FootballTeam"];
		}
		Transform centre = fc.CenterSpawn;
		float side = team == FootballTeam.Blue ? 1f : -1f;
		Vector3 pos = centre.position + centre.forward * footballSpawnDistance * side + centre.right * spawnSpacing * (PhotonNetwork.player.ID % 3 - 1);
		car.Teleport(pos, Quaternion.LookRotation(centre.position - pos));
	}
	#endregion

	#region End of a round
	[PunRPC]
	void UpdateRestartCounter(int counter)
	{
		GameSession s = Session;
		s.restartCounter = counter;
		if (s.restartCountdown != null)
		{
			s.restartCountdown.gameObject.SetActive(counter > 0);
			s.restartCountdown.text = counter.ToString();
		}
	}

	/// <summary>The master moves the room to the next track: everybody loads it.</summary>
	[PunRPC]
	void ResetMultiLevel(PhotonPlayer master, string track)
	{
		if (NetworkLobby.Instance != null)
		{
			NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(track, 1, (float)PhotonNetwork.time));
		}
		else
		{
			Application.LoadLevel(track);
		}
	}

	/// <summary>The master restarts on the same track: scores are cleared and a new session starts.</summary>
	[PunRPC]
	void ResetMultiLevelFast(PhotonPlayer master, string track)
	{
		GameSession s = Session;
		s.restartCounter = 11;
		if (s.restartCountdown != null)
		{
			s.restartCountdown.gameObject.SetActive(false);
		}
		foreach (NetworkRigidbody car in NetworkRigidbody.all)
		{
			car.ConeCollected = 0;
		}
		s.StartGamePlay();
	}
	#endregion
}
