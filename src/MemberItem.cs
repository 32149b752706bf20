/*
 * Renders one recycled row of a club member list: rank, name, XP, flag, avatar, online status, a
 * play button and a selection checkbox. Setup binds a DriftClubMember and decides which controls
 * show, while a blank row collapses to zero height. Flag and avatar are fetched lazily by chaining
 * a player-info request into an image download, with results cached on the member so other rows
 * reuse them. Pressing play checks the member's room, reconnects to Photon, requests a session
 * token and joins the room in TakeTheToken.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using LitJson;

public class MemberItem : BetterListItem {
    public UILabelDynamic rank;
    public UILabel name;
    public UILabelDynamic points;
    public UITexture avatar;
    public UITextureDynamic flag;
    //user status
    public UITextureDynamic statusOff;
    public UITextureDynamic statusON;
    public UITextureDynamic statusAway;
    //buttons
    public GameObject playButton;
    public GameObject kickButton;
    public UICheckbox select;
    DriftClubMember member;

    /// <summary>
    /// Shared by every row: the avatar material of the first row to wake becomes the default shown
    /// when no picture is available.
    /// </summary>
    static Material defaultAvatar;
    private int memberIndex = -1;
    public string debugMemberId;


    internal void Awake() {
        base.Awake();
        if (defaultAvatar == null) {
            defaultAvatar = avatar.material;
        }
        flag.defaultFile = "flags/flag_" + ConfigFile.defaultFlag;
    }

    internal void OnDisable() {
        // A coroutine started by this row stops when its game object is deactivated or destroyed,
        // so an unfinished download is marked as not in progress and the next Setup for this
        // member starts it again.
        if (member != null && member.imageDownloading && !member.imageDownloaded) {
            member.imageDownloading = false;
        }
    }

    internal void OnDestroy() {
        if (member != null && member.imageDownloading && !member.imageDownloaded) {
            member.imageDownloading = false;
        }
    }

    public void UpdateStatus() {
        if (member == null) {
            statusON.gameObject.SetActive(false);
            statusOff.gameObject.SetActive(false);
            statusAway.gameObject.SetActive(false);
            return;
        }
        int status = 0;
        if (DriftClubManager.instance != null) {
            status = DriftClubManager.instance.GetUserStatus(member.profileID);
        }
        // Any other status value, such as 1, leaves all three icons hidden.
        statusON.gameObject.SetActive(status == 2 || status == 6); //online or multiplayer
        statusOff.gameObject.SetActive(status == 0);               //offline
        statusAway.gameObject.SetActive(status == 3);                  //away
    }

    bool roomIsJoinable(RoomInfo room) {
        if (room == null) return false;

        double roomVersion = (double)room.customProperties["version"];
        // Together the two version checks accept only a room whose version equals
        // NetworkLobby.version exactly.
        if (roomVersion < NetworkLobby.version) { //player version is older: cant join room
            return false;
        }
        if (roomVersion > NetworkLobby.version) { //room version is newer than player
            return false;
        }
        if (room.playerCount >= room.maxPlayers) {  //room is full
            return false;
        }
        // A room without this property counts as open; the default false is written into the
        // room's own property table before being read.
        if (!room.customProperties.ContainsKey("sessionIsBlocked")) {
            room.customProperties["sessionIsBlocked"] = false;
        }
        bool isBlocked = (bool)room.customProperties["sessionIsBlocked"];
        if (isBlocked) {   //room is blocked
            return false;
        }

        return true;
    }

    bool webRoomIsJoinable(WebRoomInfo WebRoom) {
        if (WebRoom == null) return false;

        double roomVersion = (double)WebRoom.CreateOptions.CustomProperties["version"];
        if (roomVersion < NetworkLobby.version) { //player version is older: cant join room
            return false;
        }
        if (roomVersion > NetworkLobby.version) { //room version is newer than player
            return false;
        }
        // For web rooms, ActorNr is the value compared against MaxPlayers as the player count.
        if (WebRoom.ActorNr >= WebRoom.CreateOptions.MaxPlayers) {  //room is full
            return false;
        }
        if (!WebRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked")) {
            WebRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
        }
        bool isBlocked = (bool)WebRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
        if (isBlocked) {   //room is blocked
            return false;
        }

        return true;
    }

    public void Setup(DriftClubMember dcm, int itemIndex) {
        // Rows can be bound before Unity calls Awake, so initialisation is forced here to have the
        // default avatar and flag ready.
        if (!inited) {
            Awake();
        }

        if (dcm!=null) {
           
            // No play button for the viewer's own row or while club settings are shown; otherwise
            // it depends on whether the member's room, web or Photon according to
            // NetworkLobby.UseWebRooms, passes the joinable check.
            if (dcm.profileID == ConfigFile.UserId || MyClub.instance.showClubSettings) {
                playButton.SetActive(false);
            } else if(NetworkLobby.UseWebRooms) {
                bool joinable = webRoomIsJoinable(dcm.webRoom);
                playButton.SetActive(joinable);

            } else {
                bool joinable = roomIsJoinable(dcm.room);
                playButton.SetActive(joinable);
            }

            debugMemberId = dcm.profileID;
        }

        member = dcm;
        memberIndex = itemIndex;
        if (member != null) {
            // targetScale restores a row that an earlier null binding collapsed.
            transform.localScale = targetScale;
            name.text = member.name;
            // Rank comes from list position: index 0 shows 1.
            rank.TextKey = (memberIndex + 1).ToString();
            points.TextKey = member.xp.ToString();
            //flag
            if (member.flagDownloaded) {
                SetFlag(member.country);
            } else {
                SetFlag(ConfigFile.defaultFlag);
            }
            //avatar
            if (!member.imageDownloading) {
                SetAvatar(null);
                StartCoroutine(LoadMemberImageUrl(member));
            } else {
                if (member.imageDownloaded) {
                    SetAvatar(member.image);
                } else {
                    SetAvatar(null);
                }
            }

            if (MyClub.instance!=null && MyClub.instance.showEventResults) {
                playButton.SetActive(false);
                kickButton.SetActive(false);
                select.gameObject.SetActive(false);
                statusON.gameObject.SetActive(false);
                statusOff.gameObject.SetActive(false);
                statusAway.gameObject.SetActive(false);

            } else {

                if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null) {

                    // The checkbox appears only when the viewer owns the joined club, the row is
                    // someone else, and club settings are open.
                    if (member.profileID != ConfigFile.UserId && DriftClubManager.instance.joinedClub.club_info.ownerId == ConfigFile.UserId) {
                        kickButton.SetActive(false);
                        this.select.gameObject.SetActive(MyClub.instance.showClubSettings? true: false);
                    } else {
                        kickButton.SetActive(false);
                        this.select.gameObject.SetActive(false);
                    }

                } else {
                    kickButton.SetActive(false);
                    this.select.gameObject.SetActive(false);
                }
                UpdateStatus();
                // Checkbox state lives on the member, not the row, so selections survive when rows
                // are recycled; OnChecked writes it back.
                select.isChecked = member.selected;
            }
      

        } else {
            // Collapsing the y scale hides an unused row without deactivating it.
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        }
    }

    void OnPlay() {
        if (NetworkLobby.IsRoomSoccer(member.room, member.webRoom)
            && !ToggleUnlockButton.SoccerArena) {
            GuiManager.ShowYouDontHaveSoccerArena();
            return;
        }

        if (NetworkLobby.IsRoomPasswordProtected(member.room, member.webRoom)) {
            GuiManager.ShowEnterPasswordMessage(gameObject);
        } else {
            if (DriftClubManager.instance.joinedClub.club_event != null) {
                // ClubEvent is stored as "true" when the joined club has an event, before the room
                // join starts.
                PlayerPrefsWrapper.SetString("ClubEvent", "true");
            }
            StartCoroutine("joinPlayerRoom");
        }
    }

    void OnPasswordSubmit(string password) {
        if (NetworkLobby.IsRoomPasswordEquals(member.room, member.webRoom, password)) {
            if (DriftClubManager.instance.joinedClub.club_event != null) {
                PlayerPrefsWrapper.SetString("ClubEvent", "true");
            }
            StartCoroutine("joinPlayerRoom");
        } else {
            GuiManager.ShowWrongPasswordMessage();
        }
    }

    void OnPasswordCancel(string password) {

    }

    IEnumerator joinPlayerRoom() {
 
        // Leaves any current room first, then waits for region selection to finish before
        // connecting; web rooms connect to the region recorded on the room.
        if (PhotonNetwork.inRoom) {
            PhotonNetwork.LeaveRoom();
        }

        while (NetworkLobby.FindingBestRegion) {
            yield return null;
        }

        if (NetworkLobby.UseWebRooms) {
            NetworkLobby.Connect(member.webRoom.GetRegionCodeStr());
        } else {
            NetworkLobby.Connect();
        }

        // Polls every 0.2 seconds, first for a connection and then for the lobby, with no time
        // limit.
        while (!PhotonNetwork.connected) {
            yield return new WaitForSeconds(0.2f);
        }

        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby) {
            yield return new WaitForSeconds(0.2f);
        }

        GuiManager.DestroyLastProgress();
        // Capacity is rechecked from the member's room data; when it is full the coroutine ends
        // after removing the progress indicator, without requesting a token.
        int playerCount = NetworkLobby.UseWebRooms ? member.webRoom.ActorNr : member.room.playerCount;
        int maxPlayer = NetworkLobby.UseWebRooms ? member.webRoom.CreateOptions.MaxPlayers : member.room.maxPlayers;

        if (playerCount < maxPlayer) {
            NetworkLobby.Instance.state = "DoConnect";

            if (!tokenRequested) {
                tokenRequested = true; //fix multiple token request given back multiple response
                InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", string.Empty);
            }
        }
    }

    /// <summary>
    /// Set while a token request is outstanding so repeated joins send one request; TakeTheToken
    /// clears it once a reply gets past the version check.
    /// </summary>
    private bool tokenRequested = false;
    public void TakeTheToken(TokenReply tokenReply) {
        if (NetworkLobby.version == -1) {
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            return;
        }
        tokenRequested = false;

        // Under debugging a token error is ignored and the join proceeds.
        if (string.IsNullOrEmpty(tokenReply.Error) || ConfigFile.underDebugging) { //success
            ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
            customProperties["SessionToken"] = tokenReply.Token;
            customProperties["SessionVip"] = tokenReply.Vip;
            customProperties["SessionSandKing"] = tokenReply.SandKing;
            customProperties["SessionBeast"] = tokenReply.Beast;
            customProperties["SessionClubCar"] = tokenReply.ClubCar;
            customProperties["CarID"] = CarInformations.GetSelectedCarID();
            customProperties["platform"] = NetworkLobby.DevicePlatform;
            // Session token, entitlements, car and platform go out in one SetCustomProperties
            // call; the version, ID, rank, bundle and club fields below are written straight into
            // the local property table.
            PhotonNetwork.player.SetCustomProperties(customProperties, null, false);

            //  save last player name to photon
            string name = PlayerPrefsWrapper.GetString("playerName", "guest" + Random.Range(0, 999));

            // Without a saved name a random one is made: Random.Range with integers excludes the
            // upper bound, so names run from guest0 to guest998.
            PhotonNetwork.playerName = name;
            PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            PhotonNetwork.player.customProperties["rank"] = (float)GameData.Current.rank;
            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null) {
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            }

            NetworkLobby.guiState = "Club";
            // connected : join it
            string roomName = NetworkLobby.UseWebRooms ? member.webRoom.GameId : member.room.name;
            PhotonNetwork.JoinRoom(roomName);
        } else {
            // An "offline" error gets its own message; any other error is treated as a bad token.
            if (tokenReply.Error == "offline") {
                GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
            } else {
                GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
            }
            
        }
    }

    void OnKick() {
        GameObject panel = GuiManager.ShowKickPlayerFromClubConfirmation(gameObject, member.name);
        // The confirmation panel is pushed onto the GUI stack under the "(DriftClub)" tag.
        GuiManager.PushGui(panel,"(DriftClub)");
    }

    void DoKick() {
        Debug.Log("On Kick : testing " + member.profileID);
    }

    /// <summary>
    /// Marks the member as downloading before the request so rows bound to the same member wait
    /// instead of starting their own; the player-info reply gives the country for the flag and an
    /// avatar URL for LoadMemberImage. On any error the member stays marked downloading without an
    /// image, so rows show the default avatar until OnDisable or OnDestroy resets the flag.
    /// </summary>
    IEnumerator LoadMemberImageUrl(DriftClubMember memb) {
        // reset status
        memb.imageDownloading = true;

        // request owner info
        WWWForm form = new WWWForm();
        form.AddField("userID", memb.profileID);
        form.AddField("bundle", GameConfig.bundleIdentifier);

        WWW wwwclub = RequestManager.Get(ConfigFile.SERVER_URL + "get_player_info.jsp", form);
        yield return wwwclub;

        if (string.IsNullOrEmpty(wwwclub.error)) {
            PlayerInfoReply reply = JsonMapper.ToObject<PlayerInfoReply>(wwwclub.text);

            if (string.IsNullOrEmpty(reply.error)) {
                // take member info
                memb.country = reply.country_code;
                // Country is cached on the member even when this row now shows someone else,
                // because rows are recycled.
                memb.flagDownloaded = true;
                if (memb == member) { //to prevent item desing changed for updated information
                    SetFlag(memb.country);
                }

                // request image url
                StartCoroutine(LoadMemberImage(memb, reply.avatar_url));
            }
        }
    }

    IEnumerator LoadMemberImage(DriftClubMember mem, string image_url) {

        // An empty URL ends the chain with imageDownloaded still false.
        if (!string.IsNullOrEmpty(image_url)) {

            WWW www = RequestManager.Get(image_url);
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
                if (mem == member) {
                    SetAvatar(www.texture);
                }
                // The texture is cached on the member whichever member the row now shows, so later
                // Setup calls reuse it.
                mem.image = www.texture;
                mem.imageDownloaded = true;
            }
        }
    }

    void SetAvatar(Texture2D texture) {
        if (texture != null) {
            // Each picture gets its own new material; null falls back to the shared default
            // captured in Awake.
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = texture;
            avatar.material = mat;
        } else {
            avatar.material = defaultAvatar;
        }
    }
    void SetFlag(string country_code) {
	    // An empty country code leaves the current flag file unchanged.
	    if (!string.IsNullOrEmpty(country_code)) {
		    flag.File = "flags/flag_" + country_code;
	    }
    }
    void OnChecked(bool check) {
        // Keeps the member's selected flag in step with the checkbox so Setup can restore it.
        if (member != null) {
            this.member.selected = check;
        }
    }

}
