/*
 * Carries one join attempt from a lobby click through to entering a Photon room. Join creates a
 * GameObject holding this component, and join records the room, classifies it as hangout or soccer
 * from its "RoomType" and works out player counts. It then either asks for a password or runs the
 * version, capacity and blocked-session checks, and passing those starts a coroutine that
 * connects, waits for the lobby and requests a session token. The reply arrives in TakeTheToken,
 * which sets the player's properties, joins as player or watcher and destroys the object. Photon
 * rooms and web rooms take parallel paths, picked by NetworkLobby.UseWebRooms.
 */
using ExitGames.Client.Photon;
using DriftClubSimple;
using System;
using System.Collections;
using UnityEngine;

public class RoomJoiner : MonoBehaviour
{
    internal RoomInfo room;
    internal WebRoomInfo webRoom;
    internal bool joinAsWatcher;
    internal bool isHangout;
    internal bool isSoccer;
    internal int playerCount;
    internal int maxPlayers;
    /// <summary>
    /// Set when a token is requested and cleared when TakeTheToken runs, so a second coroutine run
    /// before the reply does not ask again.
    /// </summary>
    private bool tokenRequested;

    public static void Join(RoomInfo room, WebRoomInfo webRoom, bool joinAsWatcher = false)
    {
        GameObject joinerObject = new GameObject("RoomJoiner");
        RoomJoiner roomJoiner = joinerObject.AddComponent<RoomJoiner>();
        roomJoiner.join(room, webRoom, joinAsWatcher);
        GameManager.IsFullReplay = false;
    }

    private void join(RoomInfo room, WebRoomInfo webRoom, bool joinAsWatcher = false)
    {
        this.room = room;
        this.webRoom = webRoom;
        this.joinAsWatcher = joinAsWatcher;
        // A Photon room takes priority; the web room is read only when room is null.
        if (room != null)
        {
            if (this.room.customProperties.ContainsKey("RoomType") && (string)this.room.customProperties["RoomType"] == "Free")
            {
                this.isHangout = true;
            }
            else
            {
                this.isHangout = false;
            }
            if (this.room.customProperties.ContainsKey("RoomType") && (string)this.room.customProperties["RoomType"] == "Soccer")
            {
                this.isSoccer = true;
            }
            else
            {
                this.isSoccer = false;
            }
            this.playerCount = this.room.playerCount;
            // Only rooms that are neither hangout nor soccer may override the counts with
            // "PlayersCount" and "MaxPlayers" custom properties. E.g. a room reporting 3 of 4 with
            // PlayersCount 6 and MaxPlayers 6 ends with 6 and 6, which TakeTheToken treats as full
            // and joins as a watcher.
            if (!this.isHangout && !this.isSoccer && this.room.customProperties.ContainsKey("PlayersCount"))
            {
                this.playerCount = (int)this.room.customProperties["PlayersCount"];
            }
            this.maxPlayers = this.room.maxPlayers;
            if (!this.isHangout & !this.isSoccer && this.room.customProperties.ContainsKey("MaxPlayers"))
            {
                this.maxPlayers = (int)this.room.customProperties["MaxPlayers"];
            }
        }
        else if (webRoom != null)
        {
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)webRoom.CreateOptions.CustomProperties["RoomType"] == "Free")
            {
                this.isHangout = true;
            }
            else
            {
                this.isHangout = false;
            }
            if (webRoom.CreateOptions.CustomProperties.ContainsKey("RoomType") && (string)webRoom.CreateOptions.CustomProperties["RoomType"] == "Soccer")
            {
                this.isSoccer = true;
            }
            else
            {
                this.isSoccer = false;
            }
            // For web rooms the starting player count is ActorNr and the limit is
            // CreateOptions.MaxPlayers.
            this.playerCount = webRoom.ActorNr;
            if (!this.isHangout & !this.isSoccer && webRoom.CreateOptions.CustomProperties.ContainsKey("PlayersCount"))
            {
                this.playerCount = (int)webRoom.CreateOptions.CustomProperties["PlayersCount"];
            }
            this.maxPlayers = webRoom.CreateOptions.MaxPlayers;
            if (!this.isHangout & !this.isSoccer && webRoom.CreateOptions.CustomProperties.ContainsKey("MaxPlayers"))
            {
                this.maxPlayers = (int)webRoom.CreateOptions.CustomProperties["MaxPlayers"];
            }
        }
        // A protected room waits for the password: OnPasswordSubmit checks it and then runs the
        // same lobbyJoin or webLobbyJoin path, and OnPasswordCancel destroys this object.
        if (NetworkLobby.IsRoomPasswordProtected(room, webRoom))
        {
            GuiManager.ShowEnterPasswordMessage(base.gameObject);
        }
        else if (NetworkLobby.UseWebRooms)
        {
            this.webLobbyJoin();
        }
        else
        {
            this.lobbyJoin();
        }
    }

    private void lobbyJoin()
    {
        if (this.room == null)
        {
            Debug.LogError("null room");
            return;
        }
        // Each rejection shows its own message and stops: older room version, newer room version,
        // a full room by the room's own counts (not the overridden ones from join), or a blocked
        // session.
        double roomVersion = (double)this.room.customProperties["version"];
        if (roomVersion < NetworkLobby.version)
        {
            GuiManager.ShowGameIsOldVersion();
            return;
        }
        if (roomVersion > NetworkLobby.version)
        {
            GuiManager.ShowUpdateToJoin();
            return;
        }
        if (this.room.playerCount >= this.room.maxPlayers)
        {
            GuiManager.ShowRoomIsFull();
            return;
        }
        // A missing "sessionIsBlocked" key is stored as false in the room's property table before
        // it is read.
        if (!this.room.customProperties.ContainsKey("sessionIsBlocked"))
        {
            this.room.customProperties["sessionIsBlocked"] = false;
        }
        bool sessionIsBlocked = (bool)this.room.customProperties["sessionIsBlocked"];
        if (sessionIsBlocked)
        {
            GuiManager.ShowLessThanTwoMinutesLeft();
            return;
        }
        // Stopping by name first keeps only one join coroutine running if this path is reached
        // again.
        this.StopCoroutine("join");
        base.StartCoroutine("join");
    }

    private void webLobbyJoin()
    {
        if (this.webRoom == null)
        {
            Debug.LogError("null custom_room");
            return;
        }
        double roomVersion = (double)this.webRoom.CreateOptions.CustomProperties["version"];
        if (roomVersion < NetworkLobby.version)
        {
            GuiManager.ShowGameIsOldVersion();
            return;
        }
        if (roomVersion > NetworkLobby.version)
        {
            GuiManager.ShowUpdateToJoin();
            return;
        }
        if (this.webRoom.ActorNr >= this.webRoom.CreateOptions.MaxPlayers)
        {
            GuiManager.ShowRoomIsFull();
            return;
        }
        if (!this.webRoom.CreateOptions.CustomProperties.ContainsKey("sessionIsBlocked"))
        {
            this.webRoom.CreateOptions.CustomProperties["sessionIsBlocked"] = false;
        }
        bool sessionIsBlocked = (bool)this.webRoom.CreateOptions.CustomProperties["sessionIsBlocked"];
        if (sessionIsBlocked)
        {
            GuiManager.ShowLessThanTwoMinutesLeft();
            return;
        }
        base.StopCoroutine("webJoin");
        base.StartCoroutine("webJoin");
    }

    private void OnPasswordSubmit(string password)
    {
        if (NetworkLobby.IsRoomPasswordEquals(this.room, this.webRoom, password))
        {
            if (NetworkLobby.UseWebRooms)
            {
                this.webLobbyJoin();
            }
            else
            {
                this.lobbyJoin();
            }
        }
        else
        {
            // A wrong password leaves this object alive, so another submit or a cancel can follow.
            GuiManager.ShowWrongPasswordMessage();
        }
    }

    private void OnPasswordCancel(string password)
    {
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private IEnumerator join()
    {
        // Leaves any current room, then waits frame by frame while NetworkLobby is still finding a
        // region, so Connect runs only after that search ends.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        while (NetworkLobby.FindingBestRegion)
        {
            yield return null;
        }
        NetworkLobby.Connect();
        // Polls every 0.2 s, first for a connection and then for the JoinedLobby state, before
        // continuing.
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }
        GuiManager.DestroyLastProgress();
        // The token is requested only while the room's own counts show a free slot; the reply is
        // delivered by name to TakeTheToken on this object.
        if (this.room.playerCount < this.room.maxPlayers)
        {
            this.logFlurry();
            NetworkLobby.Instance.state = "DoConnect";
            if (!this.tokenRequested)
            {
                this.tokenRequested = true;
                InAppRecieptManager.GiveMeToken(base.gameObject, "TakeTheToken", string.Empty);
            }
        }
        yield break;
    }

    private IEnumerator webJoin()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        // Connects using the web room's region code, and sets the player name and "version"
        // property before waiting for the connection.
        NetworkLobby.Connect(this.webRoom.GetRegionCodeStr());
        // A player without a stored name gets "guest" plus an integer from 0 to 998, since the int
        // form of Random.Range excludes its upper bound.
        string playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
        PhotonNetwork.playerName = playerName;
        PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {
            yield return new WaitForSeconds(0.2f);
        }
        GuiManager.DestroyLastProgress();
        if (this.webRoom.ActorNr < this.webRoom.CreateOptions.MaxPlayers)
        {
            this.logFlurry();
            NetworkLobby.Instance.state = "DoConnect";
            if (!this.tokenRequested)
            {
                this.tokenRequested = true;
                InAppRecieptManager.GiveMeToken(base.gameObject, "TakeTheToken", string.Empty);
            }
        }
        yield break;
    }

    /// <summary>
    /// Receives the token reply; tokenRequested is cleared first whatever the outcome.
    /// </summary>
    public void TakeTheToken(TokenReply tokenReply)
    {
        this.tokenRequested = false;
        if (string.IsNullOrEmpty(tokenReply.Error))
        {
            Debug.Log("TakeTheToken : " + tokenReply.Token);
            string playerName = PlayerPrefsWrapper.GetString("playerName", "guest" + UnityEngine.Random.Range(0, 999));
            PhotonNetwork.playerName = playerName;
            PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
            ExitGames.Client.Photon.Hashtable playerProperties = new ExitGames.Client.Photon.Hashtable();
            // The session token and its flags, the selected car and the device platform go out
            // together in one SetCustomProperties call.
            playerProperties["SessionToken"] = tokenReply.Token;
            playerProperties["SessionVip"] = tokenReply.Vip;
            playerProperties["SessionSandKing"] = tokenReply.SandKing;
            playerProperties["SessionBeast"] = tokenReply.Beast;
            playerProperties["SessionClubCar"] = tokenReply.ClubCar;
            playerProperties["CarID"] = CarInformations.GetSelectedCarID();
            playerProperties["platform"] = NetworkLobby.DevicePlatform;
            PhotonNetwork.player.SetCustomProperties(playerProperties, null, false);
            // These fields are written only to the local property table, unlike the playerProperties
            // above sent through SetCustomProperties.
            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            PhotonNetwork.player.customProperties["rank"] = (float)GameData.Current.rank;
            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
            {
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            }
            // Either rule makes the player a watcher with score -1: a non-hangout room (soccer
            // included) whose counts from join are at or over the limit, or an explicit
            // joinAsWatcher request.
            if (!this.isHangout && this.playerCount >= this.maxPlayers)
            {
                PhotonNetwork.player.customProperties["watcher"] = true;
                PhotonNetwork.player.customProperties["score"] = -1;
            }
            if (this.joinAsWatcher)
            {
                PhotonNetwork.player.customProperties["watcher"] = true;
                PhotonNetwork.player.customProperties["score"] = -1;
            }
            // The room is joined by Photon room name or, for web rooms, by GameId;
            // NetworkLobby.WebRoom takes this joiner's webRoom either way.
            string roomName = (!NetworkLobby.UseWebRooms) ? this.room.name : this.webRoom.GameId;
            NetworkLobby.WebRoom = this.webRoom;
            PhotonNetwork.JoinRoom(roomName);
            GuiManager.PushGui("photon_multiplayer_players", "photon_multiplayer_menu");
        }
        else if (tokenReply.Error == "offline")
        {
            // An "offline" error and any other error get different messages, and no room is
            // joined.
            GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
        }
        else
        {
            GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
        }
        // Reached on every outcome, so each token reply ends this joiner.
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void logFlurry()
    {
    }
}
