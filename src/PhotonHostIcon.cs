/*
 * Shows one lobby room entry (host name, country flag, track icon, player count, game state and
 * feature icons), filled from either a Photon RoomInfo or a WebRoomInfo passed to setRoom. Awake,
 * which setRoom also calls if it has not run yet, keeps the entry's full scale, collapses it to
 * zero height and moves the version-mismatch and buy overlays under a shared "ServersHints"
 * object. Each frame Update grows the entry back toward full height while a room for the active
 * lobby mode is set, and keeps the three overlays on its position and scale; with no such room it
 * collapses the entry and hides them.
 */
using UnityEngine;

public class PhotonHostIcon : MonoBehaviour
{
	public UILabel hostLabel;
	public UITextureDynamic trackIcon;
	public UITextureDynamic flagIcon;
	public UITextureDynamic modeIcon;
	public UILabel playersLabel;
	public UILabel pingLabel;
	public UILabelDynamic gameStateLabel;
	public PhotonRoomGui joinRoomButton;

	public GameObject oldClient;
	public GameObject newClient;
	public GameObject buy;
	public bool isLocal;

	public UITextureDynamic clubIcon;
	public UITextureDynamic proIcon;
	public UITextureDynamic footballIcon;
	public UITextureDynamic signalStrengthIcon;
	public UITextureDynamic privateIcon;

	TrackListData tracksData;
	ModeListData modes;
	DifficultyListData difficulties;
	string ipAdress;
	Vector3 targetScale;
	RoomInfo currentRoom;
	WebRoomInfo currentWebRoom;

	/// <summary>
	/// Lets setRoom run Awake early without Awake repeating its setup.
	/// </summary>
	bool inited = false;

	void Awake()
	{
		if(inited) return;
		inited = true;

		tracksData = TrackListData.Get();
		modes = ModeListData.Get();
		difficulties = DifficultyListData.Get();

		// The full scale is stored before Y is zeroed, so Update can animate the entry back up to
		// it.
		targetScale = transform.localScale;
		transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);

		if(flagIcon == null)
		{
			flagIcon = utiles.findChildByName<UITextureDynamic>(transform, "iconFlag", false);
		}

		// Each overlay is activated, has its UIPanel destroyed and is reparented away from this
		// entry, so Update has to copy position and scale onto it by hand.
		newClient.SetActive(true);
		UIPanel panel = newClient.GetComponent<UIPanel>();
		if (panel)
			Object.DestroyImmediate(panel, true);
		newClient.transform.parent = utiles.findChildByName<Transform>(transform.root,"ServersHints",false);

		oldClient.SetActive(true);
		panel = oldClient.GetComponent<UIPanel>();
		if (panel)
			Object.DestroyImmediate(panel, true);
		oldClient.transform.parent = newClient.transform.parent;

		buy.transform.parent = newClient.transform.parent;

		panel = GetComponent<UIPanel>();
		if (panel)
			Object.DestroyImmediate(panel, true);
	}

	void Start()
	{
	}

	/// <summary>
	/// obj is expected to be a RoomInfo or a WebRoomInfo; the two as-casts leave at most one
	/// non-null, and only that branch below runs. index is shown in pingLabel unchanged, and
	/// newRoom restarts the grow animation.
	/// </summary>
	public void setRoom(object obj,int index,bool newRoom)
	{
		RoomInfo room = obj as RoomInfo;
		WebRoomInfo wroom = obj as WebRoomInfo;

		if(!inited)
			Awake();

		// The join button is searched for in children, then on this object, and is added if still
		// missing, so later lines can use it.
		if(joinRoomButton == null)
		{
			joinRoomButton = gameObject.GetComponentInChildren<PhotonRoomGui>();
		}

		if(joinRoomButton == null)
		{
			joinRoomButton = gameObject.GetComponent<PhotonRoomGui>();
		}
		if(joinRoomButton == null)
		{
			joinRoomButton = gameObject.AddComponent<PhotonRoomGui>();
		}
		currentRoom = joinRoomButton.room = room;
		currentWebRoom = joinRoomButton.WebRoom = wroom;
		joinRoomButton.CheckVisibility ();
		// The signal icon is hidden for Photon rooms and shown for web rooms, whose region sets
		// its strength below.
		if (signalStrengthIcon.gameObject.activeInHierarchy && room != null) {
			signalStrengthIcon.gameObject.SetActive(false);
		} else if (!signalStrengthIcon.gameObject.activeInHierarchy && wroom != null) {
			signalStrengthIcon.gameObject.SetActive(true);
		}

		if(room != null)
		{
			// playerName, version, gameTrack and gameIsPlaying are read without a presence check,
			// unlike the optional keys further down.
			string hostName = room.customProperties["playerName"].ToString();
			flagIcon.File = "flags/flag_"+ConfigFile.defaultFlag;
			string cc = ConfigFile.defaultFlag;
			if(room.customProperties.ContainsKey("Country"))
				cc = room.customProperties["Country"].ToString();
            flagIcon.File = "flags/flag_" + cc;

			double v = (double)room.customProperties["version"];

			// The local lobby version is compared with the room's: lower shows newClient, higher
			// shows oldClient, and equal hides both. For example, local 1.2 against room 1.3 shows
			// only newClient.
			newClient.SetActive(NetworkLobby.version < v);
			oldClient.SetActive(NetworkLobby.version > v);

			bool isSoccerTrack = room.customProperties["gameTrack"].ToString().Equals("SoccerDrift") && !ToggleUnlockButton.SoccerArena;
			// The buy overlay appears only for a SoccerDrift room while the arena is locked and
			// the versions match; such a room also hides its join button.
			buy.SetActive(isSoccerTrack && !newClient.activeSelf && !oldClient.activeSelf);
			if (isSoccerTrack) {
				joinRoomButton.gameObject.SetActive(false);
			}
				
			hostLabel.text = hostName;

			gameStateLabel.TextKey = (bool)room.customProperties["gameIsPlaying"] ? "Started" : "Waiting";
		
			TrackData trackData = TrackListData.GetDataOf(room.customProperties["gameTrack"].ToString());
			if(trackData != null)
				trackIcon.File = trackData.icon;

			if(room.customProperties.ContainsKey("RoomType") && (string)room.customProperties["RoomType"] == "Free")
			{
				joinRoomButton.isHangout = true;
			}
			else
			{
				joinRoomButton.isHangout = false;
			}

			if(room.customProperties.ContainsKey("RoomType") && (string)room.customProperties["RoomType"] == "Soccer")
			{
				joinRoomButton.isSoccer = true;
			}
			else
			{
				joinRoomButton.isSoccer = false;
			}

			// Hangout and soccer rooms use Photon's own counts, while other rooms use PlayersCount
			// and MaxPlayers when present. For example, a race room with playerCount 6 and
			// PlayersCount 4 shows 4.
			int playersCount = room.playerCount;
			if(!joinRoomButton.isHangout && !joinRoomButton.isSoccer && room.customProperties.ContainsKey("PlayersCount"))
				playersCount = (int)room.customProperties["PlayersCount"];

			int maxPlayers = room.maxPlayers;
			if(!joinRoomButton.isHangout & !joinRoomButton.isSoccer && room.customProperties.ContainsKey("MaxPlayers"))
				maxPlayers = (int)room.customProperties["MaxPlayers"];

			joinRoomButton.playerCount = playersCount;
			joinRoomButton.maxPlayers = maxPlayers;


			playersLabel.text = playersCount+"/"+maxPlayers;
			pingLabel.text = index.ToString();

			
			// Zeroing Y makes Update animate the entry in again from flat.
			if (newRoom)
				transform.localScale = new Vector3 (transform.localScale.x, 0, transform.localScale.z);

			if(room.customProperties.ContainsKey("hasClub") && (bool)room.customProperties["hasClub"])
				clubIcon.enabled = true;
			else
				clubIcon.enabled = false;

			if(privateIcon != null)
			{
				// The lock icon shows only when room_password holds a non-empty string.
				if(room.customProperties.ContainsKey("room_password"))
					privateIcon.enabled = !string.IsNullOrEmpty((string)room.customProperties["room_password"]);
				else
					privateIcon.enabled = false;
			}

			if(room.customProperties.ContainsKey("proMode") && (bool)room.customProperties["proMode"])
				proIcon.enabled = true;
			else
				proIcon.enabled = false;

			if(room.customProperties.ContainsKey("RoomType") && (string)room.customProperties["RoomType"] == "Soccer")
				footballIcon.enabled = true;
			else
				footballIcon.enabled = false;

			joinRoomButton.fixLabel();
		}


		
		// Follows the same steps as the Photon branch, with properties read from
		// CreateOptions.CustomProperties.
		if(wroom != null)
		{
			string hostName = wroom.CreateOptions.CustomProperties["playerName"].ToString();
			flagIcon.File = "flags/flag_"+ConfigFile.defaultFlag;
            string c = ConfigFile.defaultFlag;
            if (wroom.CreateOptions.CustomProperties.ContainsKey("Country"))
                c = wroom.CreateOptions.CustomProperties["Country"].ToString();
            flagIcon.File = "flags/flag_" + c;


			double v = (double)wroom.CreateOptions.CustomProperties["version"];

			newClient.SetActive(NetworkLobby.version < v);
			oldClient.SetActive(NetworkLobby.version > v);

			bool isSoccerTrack = wroom.CreateOptions.CustomProperties["gameTrack"].ToString().Equals("SoccerDrift") && !ToggleUnlockButton.SoccerArena;
			buy.SetActive(isSoccerTrack && !newClient.activeSelf && !oldClient.activeSelf);
			if (isSoccerTrack) {
				joinRoomButton.gameObject.SetActive(false);
			}
				
			hostLabel.text = hostName;

			gameStateLabel.TextKey = (bool)wroom.CreateOptions.CustomProperties["gameIsPlaying"] ? "Started" : "Waiting";

			TrackData trackData = TrackListData.GetDataOf(wroom.CreateOptions.CustomProperties["gameTrack"].ToString());
			if(trackData != null)
				trackIcon.File = trackData.icon;

			if(wroom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)wroom.CreateOptions.CustomProperties["RoomType"] == "Free")
			{
				joinRoomButton.isHangout = true;
			}
			else
			{
				joinRoomButton.isHangout = false;
			}

			if(wroom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)wroom.CreateOptions.CustomProperties["RoomType"] == "Soccer")
			{
				joinRoomButton.isSoccer = true;
			}
			else
			{
				joinRoomButton.isSoccer = false;
			}

			// The count starts from ActorNr and the maximum from CreateOptions.MaxPlayers, before
			// the same custom overrides.
			int playersCount = wroom.ActorNr;
			if(!joinRoomButton.isHangout && !joinRoomButton.isSoccer && wroom.CreateOptions.CustomProperties.ContainsKey("PlayersCount"))
				playersCount = (int)wroom.CreateOptions.CustomProperties["PlayersCount"];

			int maxPlayers = wroom.CreateOptions.MaxPlayers;
			if(!joinRoomButton.isHangout & !joinRoomButton.isSoccer && wroom.CreateOptions.CustomProperties.ContainsKey("MaxPlayers"))
				maxPlayers = (int)wroom.CreateOptions.CustomProperties["MaxPlayers"];

			joinRoomButton.playerCount = playersCount;
			joinRoomButton.maxPlayers = maxPlayers;

			playersLabel.text = playersCount+"/"+maxPlayers;
			pingLabel.text = index.ToString();

			if (newRoom)
				transform.localScale = new Vector3 (transform.localScale.x, 0, transform.localScale.z);

			if(wroom.CreateOptions.CustomProperties.ContainsKey("hasClub") && (bool)wroom.CreateOptions.CustomProperties["hasClub"])
				clubIcon.enabled = true;
			else
				clubIcon.enabled = false;

			if(privateIcon != null)
			{
				if(wroom.CreateOptions.CustomProperties.ContainsKey("room_password"))
					privateIcon.enabled = !string.IsNullOrEmpty((string)wroom.CreateOptions.CustomProperties["room_password"]);
				else
					privateIcon.enabled = false;
			}

			if(wroom.CreateOptions.CustomProperties.ContainsKey("proMode") && (bool)wroom.CreateOptions.CustomProperties["proMode"])
				proIcon.enabled = true;
			else
				proIcon.enabled = false;

			if(wroom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)wroom.CreateOptions.CustomProperties["RoomType"] == "Soccer")
				footballIcon.enabled = true;
			else
				footballIcon.enabled = false;

			joinRoomButton.fixLabel();
			// The region's strength number picks a texture, so a strength of 3 gives
			// signalStrength3.
			int signalStrength = NetworkLobby.GetSignalStrength(wroom.GetRegionCodeStr());

			signalStrengthIcon.File = "signalStrength" + signalStrength;
		}

		// Applies one Update step at once, so scale and overlays match the new room without
		// waiting for the next frame.
		Update();
	}

	void OnSelectItem()
	{
	}
	
	void OnUnSelectItem()
	{
	}
	
	void Update () {
		// NetworkLobby.UseWebRooms decides which stored room is checked; roomAdvailable is true
		// when that room is null.
		bool roomAdvailable = !NetworkLobby.UseWebRooms ? currentRoom == null : currentWebRoom == null;
		if (roomAdvailable) {
			transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
			newClient.SetActive(false);
			oldClient.SetActive(false);
			buy.SetActive(false);
		} else {
			// MoveTowards moves at most Time.deltaTime per frame, so growing from 0 to a full
			// height of 1 takes about one second.
			transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime);
			newClient.transform.position = transform.position;
			oldClient.transform.position = transform.position;
			buy.transform.position = transform.position;
			
			newClient.transform.localScale = transform.localScale;
			oldClient.transform.localScale = transform.localScale;
			buy.transform.localScale = transform.localScale;
		}
	}

	/// <summary>
	/// Returns if the arena is already unlocked; otherwise the success handler is subscribed before
	/// the purchase starts.
	/// </summary>
	void BuyArena()
	{
		if (ToggleUnlockButton.SoccerArena) {
			return;
		}

		ToggleUnlockButton.OnInAppVerificationComplete += OnBuyArenaSucceed;
		ToggleUnlockButton.Instance.OnArenaBuy(InAppProducts.SoccerArenaInApp);
	}

	void OnBuyArenaSucceed()
	{
		Debug.Log("OnBuyArenaSucceed");
		// Unsubscribing here keeps repeated purchases from stacking handlers; the buy overlay then
		// hides once the arena is unlocked.
		ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyArenaSucceed;
		buy.SetActive(!ToggleUnlockButton.SoccerArena);
	}
}
