/*
 * Renders one chat message as a row. setChatMessage picks a left-to-right or right-to-left widget
 * set, splits the text, sizes the background from the measured line count and shows the action
 * buttons that fit the sender. Update refreshes the elapsed-time label every 30 seconds through
 * fix and SetElapsedTime. Action handlers open dialogs, and their _Do...OK counterparts pass the
 * stored sender to ChatManager or InboxManager. For join messages, UpdateRoom finds the sender's
 * room in ChatView's lists and stores it; DoJoin copies it, the join coroutine connects and
 * requests a token, and TakeTheToken joins the room.
 */
using System.Collections;
using UnityEngine;

public class ChatIcon : MonoBehaviour
{
    [System.Serializable]
    public class LangeGuiItems
    {
        public GameObject messageOut;
        public GameObject messageIn;
        public GameObject messageOptions;
        public GameObject report;
        public GameObject invite;
        public GameObject join;
        public GameObject mute;
        public GameObject pm;
        public UITextureDynamic badge;
        public UILabel messageName;
        public UILabel messageText;
        public UILabel messageTime;

        /// <summary>
        /// Shows or hides the whole set. Message background, labels, mute, pm and badge follow the
        /// flag, while options, report, invite and join are always hidden so that setChatMessage
        /// can turn on only the buttons that apply. Invite, join, mute, pm and badge are tested
        /// before use; the other fields must be assigned or this throws.
        /// </summary>
        public void SetActive(bool active)
        {
            if (messageOut.activeSelf != active)
                messageOut.SetActive(active);
            if (messageIn.activeSelf != active)
                messageIn.SetActive(active);

            if(messageOptions.activeSelf)
                messageOptions.SetActive(false);

			if (report.activeSelf)
				report.SetActive(false);

			if(invite && invite.activeSelf)
				invite.SetActive(false);

            if (join && join.activeSelf)
                join.SetActive(false);
			
			if(mute)
				mute.SetActive(active);

			if(pm)
				pm.SetActive(active);

            if (badge)
                badge.gameObject.SetActive(active);
            messageName.gameObject.SetActive(active);
            messageText.gameObject.SetActive(active);
            messageTime.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Backing field for Currect; null until the first get or set.
    /// </summary>
    private LangeGuiItems currect;
    public LangeGuiItems LeftToRight = new LangeGuiItems();
    public LangeGuiItems RightToLeft = new LangeGuiItems();
    /// <summary>
    /// Active widget set. The getter falls back to LeftToRight on first use, and the setter shows
    /// the chosen set and hides the other one.
    /// </summary>
    public LangeGuiItems Currect
    {
        get
        {
            if (currect == null)
            {
                Currect = LeftToRight;
            }
            return currect;
        }
        set
        {
            // Assigning the set that is already current does nothing, so repeated calls do not
            // hide its option or report widgets again.
            if (currect == value)
                return;

            LeftToRight.SetActive(LeftToRight == value);
            RightToLeft.SetActive(RightToLeft == value);

            currect = value;
        }
    }

    public GameObject backImage;
    /// <summary>
    /// Sizes and position captured in Awake; setChatMessage scales the background from imageScale
    /// and restores the row to targetScale.
    /// </summary>
    private Vector3 targetScale;
    private Vector3 imageScale;
    private Vector3 targetPosition;
    public Color msgOutColor= Color.green;
    public Color msgInColor = Color.white;
    public float backborder = 0.01f;
    /// <summary>
    /// Measured line count of the message body. setChatMessage computes it, uses it for the
    /// background height and then leaves a slightly enlarged value in this public field.
    /// </summary>
    public float linesCount = 1;
    public ChatMessage currentChatMessage=null;


    /// <summary>
    /// Guards Awake, because setChatMessage may run before Unity calls Awake and must not capture
    /// the collapsed scale as the target.
    /// </summary>
    private bool inited = false;
    public bool isPM = false;
    private int index = -1;
    private bool newMessage = false;
    private float updateTime = 0f;
    /// <summary>
    /// Static, so it is shared by every ChatIcon: the message chosen in DoPM stays available to
    /// OnOK and OnCancel whichever row receives them.
    /// </summary>
    private static ChatMessage privateMsg;
    private ChatMessage ownerOfMessage;
    private RoomInfo roomToJoin;
    private WebRoomInfo webRoomToJoin;
    private bool tokenRequested = false;

    void Awake()
    {
        if (inited)
            return;

        inited = true;
        
        targetScale = transform.localScale;
        imageScale = backImage.transform.localScale;
        targetPosition = transform.localPosition;
        // Collapses the row to zero height so that it stays invisible until a message is assigned.
        transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);

        Currect = LeftToRight;
    }

    RoomInfo Room;
    WebRoomInfo WebRoom;

    void Start()
    {

    }

    void OnClick()
    {
        // A click on the row closes the options popup.
        Currect.messageOptions.GetComponent<ChatOptions>().Popup.SetActive(false);
    }

    /// <summary>
    /// Fills the row from chatMessage; a null message collapses the row and returns before any
    /// option setup. newMessage and index are stored only for a non-null message.
    /// </summary>
    public void setChatMessage(ChatMessage chatMessage, int index, bool newMessage = false)
    {
        if (!inited)
        {
            Awake();
        }
        currentChatMessage = chatMessage;
        string MyId = ConfigFile.UserId;

        // Under one particular bundle identifier, the local id gets the same suffix as sender ids
        // so that the SenderId comparisons below can match.
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            MyId += "_#$_com.norvotor.driftwars";
        }
        if (chatMessage != null)
        {

            this.index = index;
            this.newMessage = newMessage;

            // Arabic text uses the right-to-left set, with its Arabic fixing turned on for the
            // body; the sender name label never uses it.
            if (utiles.IsArabic(chatMessage.Message))
            {
                Currect = RightToLeft;
                Currect.messageText.mFixArabic = true;
            }
            else
            {
                Currect = LeftToRight;
            }
            Currect.messageName.mFixArabic = false;

            Currect.messageName.text = utiles.ToArabic(chatMessage.SenderName);
            string message = chatMessage.Message.Trim();

            // Short mode truncates the text to 25 characters for Arabic and 50 otherwise, then
            // appends " ... ". For example, a 60-character Latin message keeps its first 50
            // characters. The non-Arabic name label is also moved horizontally for each mode.
            if (ChatView.instance && ChatView.instance.showShortMessage)
            {
                if (utiles.IsArabic(chatMessage.Message))
                {
                    if (message.Length > 25)
                    {
                        message = message.Remove(25, message.Length - 25);
                        message += " ... ";
                    }
                }
                else
                {
                    if (message.Length > 50)
                    {
                        message = message.Remove(50, message.Length - 50);
                        message += " ... ";
                    }
                    Vector3 localPosition = Currect.messageName.transform.localPosition;
                    localPosition.x = 0.1f;
                    Currect.messageName.transform.localPosition = localPosition;
                }
            }
            else if (ChatView.instance)
            {
                if (utiles.IsArabic(chatMessage.Message) == false)
                {
                    Vector3 localPosition = Currect.messageName.transform.localPosition;
                    localPosition.x = -0.625f;
                    Currect.messageName.transform.localPosition = localPosition;
                }
            }

            // Carriage returns become line breaks. The first line is joined to the sender name and
            // the rest becomes the body; "Hi\nthere" puts "Hi" in the name and "there" in the
            // body, and a text with no break leaves the body empty.
            message = message.Replace("\r", "\n");
            int index1 = message.IndexOf('\n');

            string firstStrName = string.Empty;
            if (index1 >= 0)
            {
                firstStrName = message.Substring(0, index1);

                message = message.Remove(0, index1 + 1);
            }
            else
            {
                firstStrName = message;
                message = string.Empty;
            }

            // Join messages ignore the split text and show the text produced by RefreshJoinMessage
            // in the name label.
            if (chatMessage.Type == ChatMessage.MsgType.Join)
            {
                currentChatMessage.RefreshJoinMessage(false, PhotonNetwork.room != null);
                Currect.messageName.text = currentChatMessage.Message;
            }
            else
            {
                // Right-to-left puts the first line before the sender name; left-to-right appends
                // it after a colon.
                if (Currect == RightToLeft)
                {
                    Currect.messageName.text = "[#FFFFF]" + utiles.ToArabic(firstStrName) + " : [-]" + Currect.messageName.text;
                }
                else
                {
                    Currect.messageName.text += "[#FFFFF] : " + firstStrName;
                }
            }

            // Measures a single-character line, then the real body, and takes the height ratio
            // plus 0.5. A body three lines tall gives 3.5; an empty body is fixed at 0.7.
            Currect.messageText.text = "w";
            float size = Currect.messageText.relativeSize.y;
            Currect.messageText.text = message;
            linesCount = Currect.messageText.relativeSize.y / size + 0.5f;
            if (string.IsNullOrEmpty(message))
                linesCount = 0.7f;


            // A missing or "0" timestamp leaves the time label blank.
            if (string.IsNullOrEmpty(chatMessage.TimeInSeconds) || chatMessage.TimeInSeconds == "0")
            {
                Currect.messageTime.text = string.Empty;
            }
            else
            {
                SetElapsedTime(chatMessage);
            }

            // Own messages show the out background and out color; messageIn is set to the opposite
            // further down.
            Currect.messageOut.SetActive(chatMessage.SenderId == MyId);
            Currect.messageName.color = Currect.messageOut.activeSelf ? msgOutColor : msgInColor;
            Currect.report.SetActive(false);
            
            // Mute and PM buttons appear only for other senders, and only when ChatView exists and
            // enables them.
            if (Currect.mute)
                currect.mute.SetActive(chatMessage.SenderId != MyId && ChatView.instance && ChatView.instance.ShowMuteButton);

            if (Currect.pm)
                currect.pm.SetActive(chatMessage.SenderId != MyId && ChatView.instance && ChatView.instance.ShowPMButton);

            // The badge is shown and loaded only when the message carries a badge name; otherwise
            // its file is cleared.
            if (currect.badge)
            {
                bool isActiveOnUi = !string.IsNullOrEmpty(chatMessage.badge);
                currect.badge.gameObject.SetActive(isActiveOnUi);
                currect.badge.File = isActiveOnUi ? chatMessage.badge : string.Empty;
            }
            // Join messages never offer invite, and UpdateRoom decides whether to show join. Other
            // messages offer invite only to other senders outside short mode, and always hide
            // join.
            if (chatMessage.Type == ChatMessage.MsgType.Join)
            {
                if (Currect.invite)
                    Currect.invite.SetActive(false);

                UpdateRoom();
            }
            else
            {
                if (Currect.invite)
                    Currect.invite.SetActive(ChatView.instance && ChatView.instance.ShowInviteButton && !ChatView.instance.showShortMessage && chatMessage.SenderId != MyId);

                if (Currect.join)
                    Currect.join.SetActive(false);
            }

            Currect.messageIn.SetActive(!Currect.messageOut.activeSelf);

            if (newMessage)
            {
                transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
            }
            transform.localScale = targetScale;
            Vector3 imgScale = imageScale;
            // Background height grows with the line count, with the border kept out of the
            // scaling. With imageScale.y 0.11, backborder 0.01 and linesCount 3.5: 0.1 × 3.5 × 0.7
            // + 0.01 = 0.255.
            imgScale.y = (imageScale.y - backborder) * linesCount*0.7f + backborder;
            backImage.transform.localScale = imgScale;

            Vector3 localPosition1 = Currect.messageName.transform.localPosition;
            // Places the name near the top edge: 0.255 × 0.5 − 0.03 = 0.0975.
            localPosition1.y = imgScale.y * 0.5f - 0.03f;
            Currect.messageName.transform.localPosition = localPosition1;

            backImage.GetComponent<UIWidget>().MarkAsChanged();
            // After layout, the public linesCount is raised by 1 percent, or set to 0.6 for an
            // empty body.
            if (!string.IsNullOrEmpty(message))
                linesCount *= 1.01f;
            else
                linesCount = 0.6f;
        }
        else
        {
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
            return;
        }


        // Resets the options component, binds it to the new message and hides it, then fix updates
        // the time label.
        Currect.messageOptions.GetComponent<ChatOptions>().isShowing = false;

        if (currentChatMessage != null)
        {
            Currect.messageOptions.GetComponent<ChatOptions>().Setup(currentChatMessage);
        }

        HideMessageOptions();

        fix();
    }


    private void OnSelectItem()
    {


    }

    private void OnUnSelectItem()
    {
    }

    /// <summary>
    /// Refreshes the elapsed time every 30 seconds. updateTime starts at 0, so the first frame
    /// refreshes at once.
    /// </summary>
    void Update()
    {
        updateTime -= Time.deltaTime;
        if (updateTime > 0)
            return;

        updateTime = 30;
        fix();
    }

    /// <summary>
    /// Collapses a row with no message; otherwise refreshes its time label.
    /// </summary>
    private void fix()
    {
        if (currentChatMessage == null)
        {
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        }
        else
        {
            SetElapsedTime(currentChatMessage);
        }
    }

    /// <summary>
    /// Private-message rows measure against InboxManager's server time and other rows against
    /// NetworkLobby's. A timestamp that is not numeric makes long.Parse throw. An empty result,
    /// meaning under a minute, shows the localized default text or "Now".
    /// </summary>
    private void SetElapsedTime(ChatMessage chatMessage)
    {

        if (string.IsNullOrEmpty(chatMessage.TimeInSeconds) || chatMessage.TimeInSeconds == "0")
        {
            Currect.messageTime.text = string.Empty;
            return;
        }
        long serverTime = NetworkLobby.ServerTimeSeconds;
        if (isPM == true)
            serverTime = InboxManager.ServerTimeInSeconds;
        string stringDate = time_elapsed_string(long.Parse(chatMessage.TimeInSeconds), serverTime);


        if (stringDate.Length > 0)
        {
            Currect.messageTime.mFixArabic = false;
            Currect.messageTime.text = stringDate;
        }
		else
		{
			Currect.messageTime.mFixArabic = true;
			var locali = Currect.messageTime.GetComponent<LocalizeContainer>();
			if(locali)
				Currect.messageTime.text = locali.DefaultValue();
			else
				Currect.messageTime.text = "Now";
		}

    }

    /// <summary>
    /// Returns the largest whole unit that fits the age, using 30-day months and 360-day years. For
    /// 7200 seconds, the year, month and day divisions give 0 and the hour division gives 2, so the
    /// result is "2 h". Integer division truncates, so 5399 seconds gives "1 h". Ages under 60
    /// seconds, including future timestamps, return an empty string.
    /// </summary>
    private string time_elapsed_string(long seconds, long serverTime)
    {
        long difereance = serverTime - seconds;
        if (difereance < 1) return string.Empty;

        long[] periods = { 31104000/*12 * 30 * 24 * 60 * 60*/, 2592000/*30 * 24 * 60 * 60*/, 86400/*24 * 60 * 60*/, 3600/*60 * 60*/, 60/*60*/, 1 };
        string[] longNames = { "Y", "M", "D", "h", "m", "s" };
        if (difereance < 60)
        {
            return string.Empty;
        }

        for (int i = 0; i < periods.Length; i++)
        {
            float numberOfunits = difereance / periods[i];
            if (numberOfunits >= 1)
            {
                int roundedNumber = Mathf.RoundToInt(numberOfunits);
                return roundedNumber + " " + longNames[i];
            }
        }
        return " not sure ";
    }

    /// <summary>
    /// Sends "Hide" to the options object; no receiver is required, so this does not fail when
    /// nothing handles it.
    /// </summary>
    public void HideMessageOptions()
    {
        Currect.messageOptions.gameObject.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
    }


    private void DoReport()
    {
        // Pushes the report dialog with this row's object passed to it.
        GuiManager.PushGui(GuiManager.ShowReportMessage(gameObject), string.Empty);
    }

    private void DoMute()
    {
        GuiManager.ShowMuteMessage(gameObject, currentChatMessage.SenderName);
    }
    /// <summary>
    /// Reports the sender of the message that is current when the confirmation arrives.
    /// </summary>
    private void _DoMuteOK()
    {
        if (currentChatMessage != null)
        {
            ChatManager.Instance.DoMute(currentChatMessage.SenderId);
        }
    }

    /// <summary>
    /// Stops with a message when the sender is a blocked friend. Otherwise it stores the message in
    /// the shared privateMsg and opens the private-message dialog for that sender.
    /// </summary>
    private void DoPM()
    {
        IMResponeFriend response = InboxManager.instance.GetFriendById(currentChatMessage.SenderId);
        if (response != null && response.isBlocked)
        {
            GuiManager.ShowUserIsBlockedMessage(gameObject, currentChatMessage.SenderName);
            return;
        }
        privateMsg = currentChatMessage;
        GuiManager.PushGui(GuiManager.ShowPrivateMessage(gameObject, string.Empty, privateMsg.SenderName), string.Empty);
    }

    /// <summary>
    /// Sends msg to the stored sender if there is one, then clears the shared message and pops the
    /// dialog.
    /// </summary>
    private void OnOK(string msg)
    {
        if (privateMsg != null)
        {
            InboxManager.instance.SendIMessage(privateMsg.SenderId, privateMsg.SenderName, msg, string.Empty);
        }
        privateMsg = null;
        GuiManager.Pop();
    }

    /// <summary>
    /// Clears the shared message and pops the dialog without sending anything.
    /// </summary>
    private void OnCancel()
    {
        privateMsg = null;
        GuiManager.Pop();
    }

    private void DoInvite()
    {
        // Keeps the message in ownerOfMessage, so that _DoInviteOK invites this sender even if the
        // row is given another message meanwhile.
        ownerOfMessage = currentChatMessage;
        GuiManager.ShowInviteMessage(gameObject, currentChatMessage.SenderName);
    }

    private void _DoReportOK()
    {
        if (currentChatMessage != null)
        {
            ChatManager.Instance.DoReport(currentChatMessage.SenderId, currentChatMessage.Message);
        }
    }

    private void _DoInviteOK()
    {
        if (ownerOfMessage != null)
        {
            ChatManager.Instance.DoInvite(ownerOfMessage.SenderId, ownerOfMessage.SenderName);
        }
    }

    /// <summary>
    /// Copies the room found by UpdateRoom, because UpdateRoom resets Room and WebRoom on each
    /// call. Soccer rooms need the soccer arena unlocked. Password-protected rooms go straight to
    /// RoomJoiner; any other room first shows a join confirmation.
    /// </summary>
    private void DoJoin()
    {
        roomToJoin = Room;
        webRoomToJoin = WebRoom;

        if (NetworkLobby.IsRoomSoccer(Room, WebRoom) && !ToggleUnlockButton.SoccerArena)
        {
            GuiManager.ShowYouDontHaveSoccerArena();
            return;
        }

        if (NetworkLobby.IsRoomPasswordProtected(Room, WebRoom))
        {
            RoomJoiner.Join(Room, WebRoom, false);
            return;
        }

        GuiManager.ShowJoinMessage(gameObject, currentChatMessage.SenderName);
    }

    private void _DoJoinOK()
    {
        // In web-room mode the target needs a GameId, otherwise a room name; a missing target
        // shows the cannot-find-room message.
        if (NetworkLobby.UseWebRooms ? (webRoomToJoin == null || string.IsNullOrEmpty(webRoomToJoin.GameId)) : (roomToJoin == null || string.IsNullOrEmpty(roomToJoin.name)))
        {
            GuiManager.CannotFindRoom();
            return;
        }
        // Stopping any earlier join coroutine first keeps only one join sequence running.
        StopCoroutine("join");
        StartCoroutine("join");
    }

    /// <summary>
    /// Leaves any current room and waits for the best-region search to finish. It then connects,
    /// using the web room's region in web-room mode, and polls every 0.2 s until connected and in
    /// the lobby. If the room still has space, it requests a token once; tokenRequested blocks
    /// repeat requests until TakeTheToken resets it.
    /// </summary>
    IEnumerator join()
    {
        if (PhotonNetwork.inRoom) PhotonNetwork.LeaveRoom();

        while (NetworkLobby.FindingBestRegion)
            yield return null;

        if (NetworkLobby.UseWebRooms)
        {
            NetworkLobby.Connect(webRoomToJoin.GetRegionCodeStr());
        }
        else
        {
            NetworkLobby.Connect();
        }

        while (!PhotonNetwork.connected)
            yield return new WaitForSeconds(0.2f);
        while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
            yield return new WaitForSeconds(0.2f);

        GuiManager.DestroyLastProgress();
        var numOfPlayers = NetworkLobby.UseWebRooms ? webRoomToJoin.ActorNr : roomToJoin.playerCount;
        var maxPlayers = NetworkLobby.UseWebRooms ? webRoomToJoin.CreateOptions.MaxPlayers : roomToJoin.maxPlayers;
        if (numOfPlayers < maxPlayers)
        {
            NetworkLobby.Instance.state = "DoConnect";
            if (tokenRequested == false)
            {
                tokenRequested = true;
                InAppRecieptManager.GiveMeToken(gameObject, "TakeTheToken", string.Empty);
            }
        }
    }

    public void TakeTheToken(TokenReply tokenReply)
    {
        // Version −1 shows the offline club message and returns at once.
        if (NetworkLobby.version == -1)
        {
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            return;
        }
        tokenRequested = false;
        if (string.IsNullOrEmpty(tokenReply.Error))
        {
            // A valid token publishes the session flags, selected car and platform as player
            // properties. The name comes from prefs or "guest" plus 0–998, followed by version,
            // id, rank, bundle and any club name, and then the room stored by DoJoin is joined.
            ExitGames.Client.Photon.Hashtable userData = new ExitGames.Client.Photon.Hashtable();
            userData["SessionToken"] = tokenReply.Token;
            userData["SessionVip"] = tokenReply.Vip;
            userData["SessionSandKing"] = tokenReply.SandKing;
            userData["SessionBeast"] = tokenReply.Beast;
            userData["SessionClubCar"] = tokenReply.ClubCar;
            userData["CarID"] = CarInformations.GetSelectedCarID();
            userData["platform"] = NetworkLobby.DevicePlatform;
            PhotonNetwork.player.SetCustomProperties(userData, null, false);

            string tempName = PlayerPrefsWrapper.GetString("playerName", "guest" + Random.Range(0, 999));
            PhotonNetwork.playerName = tempName;
            PhotonNetwork.player.customProperties["version"] = NetworkLobby.version;
            PhotonNetwork.player.customProperties["ID"] = ConfigFile.UserId;
            PhotonNetwork.player.customProperties["rank"] = (float)GameData.Current.rank;
            PhotonNetwork.player.customProperties["bundle"] = GameConfig.bundleIdentifier;
            if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null)
            {
                PhotonNetwork.player.customProperties["clubID"] = DriftClubManager.instance.joinedClub.club_info.name;
            }
            string connectToRoom = NetworkLobby.UseWebRooms ? webRoomToJoin.GameId : roomToJoin.name;
            PhotonNetwork.JoinRoom(connectToRoom);
            NetworkLobby.guiState = "ChatJoin";
        }
        else if (tokenReply.Error == "offline")
        {
            GuiManager.ShowDriftOnlineIsNotAvailableForOffline(tokenReply.Error);
        }
        else
        {
            GuiManager.ShowDriftOnlineIsNotAvailableForBadToken(tokenReply.Error);
        }
    }

    /// <summary>
    /// Decides whether a join message offers a Join button, and refreshes its text through
    /// RefreshJoinMessage. Room and WebRoom are cleared first, so only a room found in this pass
    /// can be joined. Without ChatView, a message, or Join type, the button is hidden.
    /// </summary>
    public void UpdateRoom()
    {
        bool inRoom = PhotonNetwork.room != null;

        if (!ChatView.instance)
        {
            if (Currect.join)
                Currect.join.SetActive(false);
            return;
        }

        Room = null;
        WebRoom = null;
        if (currentChatMessage == null)
        {
            if (Currect.join)
                Currect.join.SetActive(false);
            return;
        }

        if (currentChatMessage.Type != ChatMessage.MsgType.Join)
        {
            if (Currect.join)
                Currect.join.SetActive(false);
            return;
        }

        // Own join messages get the same id suffix as in setChatMessage. When it matches, they
        // never offer join, and their text is refreshed only if the set has a join button.
        string myID = ConfigFile.UserId;
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            myID += "_#$_com.norvotor.driftwars";
        }
        if (currentChatMessage.SenderId == myID)
        {
            if (Currect.join)
            {
                Currect.join.SetActive(false);
                currentChatMessage.RefreshJoinMessage(false, inRoom);
                Currect.messageName.text = currentChatMessage.Message;
            }
            return;
        }

        MemberStatus status;
        // TryGetValue leaves status null for a sender not listed as playing online.
        ChatManager.Instance.playingOnline.TryGetValue(currentChatMessage.SenderId, out status);
        if (status == null)
        {
            currentChatMessage.RefreshJoinMessage(false, inRoom);
            Currect.messageName.text = currentChatMessage.Message;
        }
        else
        {
            // For status 6 the payload is read as a room id. A listed room that has space and
            // whose gameIsPlaying property is true is stored for DoJoin. Join is shown only while
            // the local player is not in a room. A full, idle or unlisted room leaves the button
            // and text as they were.
            if (status.status == 6)
            {
                string idRoom = (string)status.message;
                if (utiles.NotNullOrEmpty(idRoom))
                {
                    int count = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms.Count : ChatView.instance.rooms.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var roomId = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].GameId : ChatView.instance.rooms[i].name;
                        if (roomId == idRoom)
                        {
                            int numOfPlayer = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].ActorNr : ChatView.instance.rooms[i].playerCount;
                            int maxPlayer = NetworkLobby.UseWebRooms ? ChatView.instance.webRooms[i].CreateOptions.MaxPlayers : ChatView.instance.rooms[i].maxPlayers;
                            if (numOfPlayer < maxPlayer)
                            {
                                bool gameIsPlaying = NetworkLobby.UseWebRooms ? (bool)ChatView.instance.webRooms[i].CreateOptions.CustomProperties["gameIsPlaying"] : (bool)ChatView.instance.rooms[i].customProperties["gameIsPlaying"];
                                if (gameIsPlaying)
                                {
                                    if (NetworkLobby.UseWebRooms)
                                    {
                                        WebRoom = ChatView.instance.webRooms[i];
                                        Room = null;
                                    }
                                    else
                                    {
                                        WebRoom = null;
                                        Room = ChatView.instance.rooms[i];
                                    }
                                    if (Currect.join)
                                    {
                                        Currect.join.SetActive(!inRoom);
                                        currentChatMessage.RefreshJoinMessage(true, inRoom);
                                        Currect.messageName.text = currentChatMessage.Message;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (Currect.join)
                    {
                        Currect.join.SetActive(false);
                        currentChatMessage.RefreshJoinMessage(false, inRoom);
                        Currect.messageName.text = currentChatMessage.Message;
                    }
                }
            }
            else
            {
                if (Currect.join)
                {
                    Currect.join.SetActive(false);
                    currentChatMessage.RefreshJoinMessage(false, inRoom);
                    Currect.messageName.text = currentChatMessage.Message;
                }
            }
        }
    }
}
