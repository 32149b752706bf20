/*
 * Drives a lobby list entry that lets the player join or watch a networked room held as either a
 * RoomInfo or a WebRoomInfo, with NetworkLobby.UseWebRooms choosing which one is read. SetRoom
 * hides entries that fail the version, capacity, blocked-session and room-type checks, and it
 * swaps the join and watch labels from the room's Full property. A click goes through an optional
 * password prompt to Load, which repeats the checks with a message for each failure and then
 * starts the join coroutine. That coroutine waits for a lobby connection and requests a session
 * token. TakeTheToken sets the local player's properties from the reply and joins the room, and
 * OnJoinedRoom loads the track if the master client reports the game as started.
 */
using UnityEngine;
using System.Collections;
using System;

public class JoinWatchButton : MonoBehaviour {

	public UILabel joinLabel;
	public UILabel watchLabel;
	/// <summary>
	/// SetRoom casts the same object with as into both fields, so at most one of them is non-null
	/// and the other stays null.
	/// </summary>
	private RoomInfo room;
	private WebRoomInfo webRoom;
	/// <summary>
	/// SetRoom resets this, and the joinable checks set it for a Free room; it also stops
	/// TakeTheToken from applying the PlayersCount and MaxPlayers overrides.
	/// </summary>
	public bool isHangout=false;
	
	void Awake(){
	}

	void Start () {
		
	}
	
	void logFlurry(){

	}
	
	/// <summary>
	/// Vertical drag summed since the last press; OnClick ignores the click only when the total is
	/// above 5, so a total of 8 blocks it while 3 does not.
	/// </summary>
	float dragDelta;
	void OnDrag(Vector2 delta){
		dragDelta += delta.y;
	}
	
	void OnPress(bool press){
		// Resetting on each press limits the total to the current gesture.
		if (press) dragDelta = 0;
	}
	
	void doSelect(bool selected){
		foreach(Transform x in transform){
			// A child counts as the _d variant when the first _d in its name is its last two
			// characters; selected shows the other children, unselected shows only the variants.
			x.gameObject.SetActive(selected != (x.name.IndexOf("_d")==x.name.Length-2));
		}
	}
	
	void OnDestroy(){
	}
	
	/// <summary>
	/// Keeps its last value when a later room has no Full key.
	/// </summary>
	bool isFull = false;
	public void SetRoom(object obj){
		room = obj as RoomInfo;
		webRoom = obj as WebRoomInfo;

		isHangout = false;

		// A Free room is reported not joinable, so hangout rooms deactivate the whole entry.
		bool enable = NetworkLobby.UseWebRooms ? webRoomIsJoinable() : roomIsJoinable();

		gameObject.SetActive(enable);

		// activeInHierarchy is also false under an inactive parent, and then the labels keep their
		// old state.
		if(gameObject.activeInHierarchy)
		{
			if(room != null)
			{
				// With no Full key the labels are left as they were.
				if(room.customProperties.ContainsKey("Full"))
				{
					// The cast throws if Full holds anything but a boxed bool.
					isFull = (bool) room.customProperties["Full"];
					joinLabel.gameObject.SetActive(!isFull);
					watchLabel.gameObject.SetActive(isFull);
				}
			}

			if(webRoom != null)
			{
				if(webRoom.CreateOptions.CustomProperties.ContainsKey("Full"))
				{
					isFull = (bool) webRoom.CreateOptions.CustomProperties["Full"];
					joinLabel.gameObject.SetActive(!isFull);
					watchLabel.gameObject.SetActive(isFull);
				}
			}
		}
	}
	
	/// <summary>
	/// Set while a token request is pending so a second join can't ask again; TakeTheToken clears
	/// it.
	/// </summary>
	bool tokenRequested = false;
	
	/// <summary>
	/// Returns true only for an exact version match with a free slot that is neither blocked nor of
	/// type Free; the version cast throws when the key is missing, and a missing sessionIsBlocked
	/// is written back as false.
	/// </summary>
	bool roomIsJoinable()
	{
		if (room == null)return false;
		double vers = (double) room.customProperties["version"];
		if (vers<NetworkLobby.version)return false;
		if (vers>NetworkLobby.version)return false;
		// For example, 8 players in an 8-player room fails here.
		if (room.playerCount >= room.maxPlayers)return false;
		if (!room.customProperties.ContainsKey("sessionIsBlocked"))room.customProperties["sessionIsBlocked"] = false;
		bool sessionIsBlocked = (bool) room.customProperties["sessionIsBlocked"];
		if(sessionIsBlocked)return false;

		// The room is marked as a hangout and still reported as not joinable.
		if ((room.customProperties["RoomType"] as string) == "Free"){
			isHangout = true;
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Runs the same checks as roomIsJoinable on the creation options, with ActorNr used as the
	/// current player count.
	/// </summary>
	bool webRoomIsJoinable()
	{
		if (webRoom == null) return false;

		double vers = (double) webRoom.CreateOptions.CustomProperties["version"];
		if (vers<NetworkLobby.version)return false;
		if (vers>NetworkLobby.version)return false;
		if (webRoom.ActorNr >= webRoom.CreateOptions.MaxPlayers)return false;
		if (!webRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked")) webRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
		bool sessionIsBlocked = (bool) webRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
		
		if(sessionIsBlocked)return false;
		
		if ((webRoom.CreateOptions.CustomProperties["RoomType"] as string) == "Free") {
			isHangout = true;
			return false;
		}
		return true;
	}
	
	void OnClick(){
		if(dragDelta > 5f) return;
		
		if (room == null && webRoom == null)
		{
			Debug.LogError("null room");
			return;
		}
		
		// A protected room opens a prompt for this GameObject instead of loading, so Load runs
		// only after OnPasswordSubmit gets a matching password.
		bool IsRoomPasswordProtected = NetworkLobby.IsRoomPasswordProtected(room,webRoom);
		if(IsRoomPasswordProtected)
		{
			GuiManager.ShowEnterPasswordMessage(this.gameObject);
		}
		else
		{
			Load();
		}
	}
	
	/// <summary>
	/// Repeats the joinability checks and shows a specific message for each failure; it picks the
	/// field by UseWebRooms, not by which one is set, so the matching field must be non-null.
	/// </summary>
	void Load()
	{
		double vers;
		
		if (NetworkLobby.UseWebRooms)
			vers = (double) webRoom.CreateOptions.CustomProperties["version"];
		else
			vers = (double) room.customProperties["version"];	
		
		if (vers<NetworkLobby.version)
		{
			GuiManager.ShowGameIsOldVersion();
			return;
		}
		if (vers>NetworkLobby.version)
		{
			GuiManager.ShowUpdateToJoin();
			return;
		}
		
		int playerCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
		int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
		
		if (playerCount >= maxPlayers)
		{
			GuiManager.ShowRoomIsFull();
			return;
		}
		
		bool sessionIsBlocked = false;
			
		if (NetworkLobby.UseWebRooms)
		{
			if (!webRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked")) webRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
			sessionIsBlocked = (bool) webRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
		}
		else
		{
			if (!room.customProperties.ContainsKey("sessionIsBlocked")) room.customProperties["sessionIsBlocked"] = false;
			sessionIsBlocked = (bool) room.customProperties["sessionIsBlocked"];
		}
			
		if (sessionIsBlocked )
		{
			// A blocked session is reported to the player through this message.
			GuiManager.ShowLessThanTwoMinutesLeft();
			return;
		}
		
		if (NetworkLobby.IsRoomSoccer(room,webRoom) && !ToggleUnlockButton.SoccerArena)
		{
			GuiManager.ShowYouDontHaveSoccerArena();
			return;
		}

		// Stopping by name first keeps one join sequence per button on repeated clicks; the string
		// overload of StopCoroutine only stops coroutines started by name.
		StopCoroutine("join");
		StartCoroutine("join");
	}
	
	void OnPasswordSubmit(string password){
		if(NetworkLobby.IsRoomPasswordEquals(room,webRoom,password))
		{
			Load();
		}
		else
		{
			GuiManager.ShowWrongPasswordMessage();
		}
	}
	
	void OnPasswordCancel(string password){

	}
	
	/// <summary>
	/// Leaves any current room and connects, using the web room's region when web rooms are used,
	/// unless FindingBestRegion is set. It then polls every 0.2 s until connected and in the lobby.
	/// </summary>
	IEnumerator join(){
		if (PhotonNetwork.inRoom){
			PhotonNetwork.LeaveRoom();
		}
		
		if(!NetworkLobby.FindingBestRegion)
		{
			if(NetworkLobby.UseWebRooms)
				NetworkLobby.Connect(webRoom.GetRegionCodeStr());
			else
				NetworkLobby.Connect();
		}
		
		// These loops have no timeout, so they end only when the state is reached or the coroutine
		// is stopped.
		while(!PhotonNetwork.connected)
			yield return new WaitForSeconds(0.2f);

		
		while(PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
		{
			yield return new WaitForSeconds(0.2f);	
		}
		
		GuiManager.DestroyLastProgress();
		
		
		
		int playerCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
		int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
		
		
		
		// If the cached count has reached the maximum, the coroutine ends with no token request
		// and no message.
		if(playerCount < maxPlayers)
		{
			logFlurry();
			
			NetworkLobby.Instance.state = "DoConnect";
				
			if (!tokenRequested)
			{
				tokenRequested = true;
				// The reply is named to arrive at TakeTheToken on this GameObject.
				InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken");
			}
		}
	}
		
	/// <summary>
	/// A reply with no error fills the local player's properties and joins the room by name; an
	/// offline error and any other error lead to different messages.
	/// </summary>
	public void TakeTheToken(TokenReply tokenReply)
	{
		tokenRequested = false;
		if(string.IsNullOrEmpty(tokenReply.Error))
		{
			Debug.Log("TakeTheToken : " + tokenReply.Token);
			
			// With no stored name a guest name is built from an int in 0..998, for example
			// guest417; this default is not saved.
			string playerName = PlayerPrefsWrapper.GetString("playerName","guest" + UnityEngine.Random.Range(0,999));
			
			PhotonNetwork.playerName = playerName;
			PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
			
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties["SessionToken"] = tokenReply.Token;
			properties["SessionVip"] = tokenReply.Vip;
			properties["SessionSandKing"] = tokenReply.SandKing;
			properties["SessionBeast"] = tokenReply.Beast;
			properties["SessionClubCar"] = tokenReply.ClubCar;
			properties["CarID"] = CarInformations.GetSelectedCarID();
			properties["platform"] = NetworkLobby.DevicePlatform;
			// Only the session, car and platform values go through SetCustomProperties; the other
			// values are written straight into the local table.
			PhotonNetwork.player.SetCustomProperties(properties);
			
			PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
			PhotonNetwork.player.customProperties["rank"] = (float) GameData.Current.rank;
			PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
			
			if(DriftClubManager.instance != null)
			{
				if(DriftClubManager.instance.joinedClub != null)
				{
					PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;	
				}
			}
			
			int playerCount = NetworkLobby.UseWebRooms ? webRoom.ActorNr : room.playerCount;
			bool havePlayersCount = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.CustomProperties.ContainsKey("PlayersCount") : room.customProperties.ContainsKey("PlayersCount");
				
			// Outside hangouts the PlayersCount and MaxPlayers properties override the built-in
			// counts when present. With PlayersCount 10 and MaxPlayers 10 the player joins as a
			// watcher with score -1, even if the room's own count is lower.
			if(!isHangout)
			{
				if(havePlayersCount)
				{
					// These casts throw unless the values are boxed ints.
					playerCount = NetworkLobby.UseWebRooms ? (int) webRoom.CreateOptions.CustomProperties["PlayersCount"] : (int) room.customProperties["PlayersCount"];	
				}
			}
			
			int maxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.MaxPlayers : room.maxPlayers;
			bool haveMaxPlayers = NetworkLobby.UseWebRooms ? webRoom.CreateOptions.CustomProperties.ContainsKey("MaxPlayers") : room.customProperties.ContainsKey("MaxPlayers");
			
			if(!isHangout)
			{
				if(haveMaxPlayers)
				{
					maxPlayers = NetworkLobby.UseWebRooms ? (int) webRoom.CreateOptions.CustomProperties["MaxPlayers"] : (int) room.customProperties["MaxPlayers"];	
				}
			}
			
			if(!isHangout && playerCount >= maxPlayers)
			{
				PhotonNetwork.player.customProperties["watcher"] = true;
				PhotonNetwork.player.customProperties["score"]	= -1;
			}
			
			// OnJoinedRoom acts only while guiState holds this value, so it must be set before
			// JoinRoom.
			NetworkLobby.guiState = "LeaderboardJoin";

			string roomName = NetworkLobby.UseWebRooms ? webRoom.GameId : room.name;
			
			PhotonNetwork.JoinRoom(roomName);
		}
		else
		{
			if(tokenReply.Error == "offline")
			{
				GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
			}
			else
			{
				GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
			}
		}
	}
		
	/// <summary>
	/// Acts only for joins started here and only on a non-master client. A missing gameStarted on
	/// the master is defaulted to false locally; when true, the room's gameTrack is loaded with the
	/// current network time.
	/// </summary>
	public void OnJoinedRoom(){

		if (NetworkLobby.guiState!="LeaderboardJoin")
			return;
		if (PhotonNetwork.isMasterClient)
			return;
		PhotonNetwork.SetLevelPrefix(0);

		if(!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted")){
			PhotonNetwork.masterClient.customProperties["gameStarted"] = false;
		}
		
		if ((bool) PhotonNetwork.masterClient.customProperties["gameStarted"])
		{
			PhotonNetwork.player.customProperties["gameStarted"] = true;		
			string track = (string) PhotonNetwork.room.customProperties["gameTrack"];
			NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(track,1, (float)PhotonNetwork.time));
		}
	}

}
