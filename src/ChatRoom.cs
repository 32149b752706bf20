/*
 * Drives one chat panel that can show a global, country, club or game channel. OnEnable subscribes
 * to ChatManager events and OnDisable removes them. The Init coroutine picks the channel name from
 * roomType, updates the tab images and fills the ChatView from the cached messages or through
 * ChatManager. Update polls the chat client every few seconds and greys out input while it cannot
 * chat. OnGlobal, OnLocal and OnGame switch roomType and rerun Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChatRoom : MonoBehaviour
{
    /// <summary>
    /// Static, so every panel shares it; it is passed to ChatView.LoadChat for incoming messages
    /// and chooses OnAR or OnEN after a room switch.
    /// </summary>
    static LanguageCode lastSelectedLanguage = LanguageCode.EN;
    public enum RoomType {Global, Club, Local, Game}
	
    public RoomType roomType;

    public UIInput userInput;

    public UILabel connectedLabel;
    public UILabel notConnectedLabel;

    public UIButtonMessageParam sendButton;

    public string selectedChannelName;
    public UILabelDynamic currentChatLabel;

    public GameObject pmBtn;
    public GameObject muteBtn;
    public GameObject inviteButton;


    GameObject global = null;
    GameObject local = null;
    GameObject onAr = null;
    GameObject onEn = null;
    

    /// <summary>
    /// Written by Init for the Global, Local and Game rooms; the Club branch leaves it as it was.
    /// </summary>
    static RoomType lastSelectedRoom;

    string photonRoomName;

    /// <summary>
    /// Assigned in Awake, so with several panels the one awakened last is the one referenced.
    /// </summary>
    public static ChatRoom Instance;

    public ChatView chatView;

    /// <summary>
    /// Seconds accumulated since the last connection check in Update; reset to zero each time
    /// interval is exceeded.
    /// </summary>
    private float elapsed = 0.0f;
    private float interval = 6f;

    void Awake()
    {
        // Both status labels start hidden; SetState later shows exactly one of them.
        if (connectedLabel)
        {
            ((GameObject)connectedLabel.gameObject).SetActive(false);
        }

        if (notConnectedLabel)
        {
            ((GameObject)notConnectedLabel.gameObject).SetActive(false);
        }
        
        Instance = this;
    }

    void Start()
    {
        // Cached here; Init looks each button up again if it is still null when the coroutine
        // runs.
        global = utiles.findChildByName(gameObject, "Global_button", false);
        local = utiles.findChildByName(gameObject, "Local_button", false);
        onAr = utiles.findChildByName(gameObject, "ar_button", false);
        onEn = utiles.findChildByName(gameObject, "eng_button", false);
        if (local)
        {
            UITextureDynamic flag = utiles.findChildByName<UITextureDynamic>(local, "Flag", false);
            if (flag)
            {
                // The flag image is built from the country, e.g. a country "US" gives
                // "flags/flag_US".
                flag.File = "flags/flag_" + ChatManager.MyCountry;
            }
        }
    }

	void OnEnable()
	{
        // Each += here has a matching -= in OnDisable; without it, a disabled panel would keep
        // receiving chat events.
        ChatManager.OnChatConnected += OnChatConnected;
		ChatManager.OnChatStateChanged += OnChatStateChanged;
        ChatManager.OnSubscribeChannel += OnSubscribeChannel;
        ChatManager.OnReceiveChatMessage += OnReceiveChatMessage;

        if (InboxUIHandler.instance != null)
        {
            InboxUIHandler.instance.Reset();
        }

        #region Option Buttons
        // Every enable starts in private-message mode, whatever option was active before.
        chatView.ShowPMButton = true;
        chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = false;

        Select(pmBtn, "send_msg_d");
        Deselect(muteBtn, "mute_icon1");
        Deselect(inviteButton, "game_invite");

        if (inviteButton)
        {
            // Invites only make sense inside a Photon room, so outside one the button is
            // unclickable and shows its greyed image.
            if (PhotonNetwork.room != null)
            {
                inviteButton.collider.enabled = true;
                utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "game_invite";
            }
            else
            {
                inviteButton.collider.enabled = false;
                utiles.findChildByName<UITextureDynamic>(inviteButton, "back_bg", false).File = "game_invite_d";
            }
        }
        #endregion Option Buttons

        chatView.ResetView();
        

        // disable user input view till connect to chat server
        bool checkChatState = true;
        if (checkChatState)
        {
			// A client that exists but cannot chat makes the panel reinitialize ChatManager, grey
			// its input and skip Init. OnChatConnected starts Init later. A null manager or client
			// falls through to Init.
			if(ChatManager.Instance != null && ChatManager.Instance.chatClient != null && (!ChatManager.Instance.chatClient.CanChat))
			{
           		ChatManager.Instance.Init();
	            SetState(false);
	            return;
		    }
        }
        StartCoroutine(this.Init());
    }

    void OnDisable()
    {
        ChatManager.OnChatConnected -= OnChatConnected;
        ChatManager.OnChatStateChanged -= OnChatStateChanged;
        ChatManager.OnSubscribeChannel -= OnSubscribeChannel;
        ChatManager.OnReceiveChatMessage -= OnReceiveChatMessage;
    }

    IEnumerator Init()
    {
        // The short delay, then the wait for chatView, lets the view be assigned before it is
        // cleared and filled.
        yield return new WaitForSeconds(0.2f);

        while(this.chatView == null)
            yield return null;

        // Input is enabled here regardless of the client state; Update or OnChatStateChanged greys
        // it again if needed.
        SetState(true);

        chatView.ClearView();

        if (roomType == RoomType.Global)
        {
            // The literal "Global" is also the name OnReceiveChatMessage excludes from its
            // join/leave handling.
            selectedChannelName = "Global";

            if (currentChatLabel)
                currentChatLabel.TextKey = "Global Chat Room";

            if (!global)
                global = utiles.findChildByName(gameObject, "Global_button", false);
                
            Select(global, "world_chat_d");

            if (!local)
                local = utiles.findChildByName(gameObject, "Local_button", false);

            Deselect(local, "country_chat");

            lastSelectedRoom = roomType;

            SelectInput();
        }
        else if (roomType == RoomType.Local)
        {
            // The country chat uses the player's country as its channel name.
            selectedChannelName = ChatManager.MyCountry;

            if (currentChatLabel)
                currentChatLabel.TextKey = "Country Chat Room";

            if (!global)
                global = utiles.findChildByName(gameObject, "Global_button", false);

            Deselect(global, "world_chat");

            if (!local)
                local = utiles.findChildByName(gameObject, "Local_button", false);

            Select(local, "country_chat_d");
            
            lastSelectedRoom = roomType;

            SelectInput();
        }
        else if (roomType == RoomType.Club)
        {
            // The club channel is joined only for an active joined club; the member friend list is
            // added later in OnSubscribeChannel once the subscription is reported.
            if ((DriftClubManager.instance != null) && (DriftClubManager.instance.joinedClub != null) && DriftClubManager.instance.joinedClub.club_info.active)
            {
                selectedChannelName = DriftClubManager.instance.joinedClub.club_info.name;
                ChatManager.Instance.JoinChannel(selectedChannelName);
            }
            else
            {
                GuiManager.ShowYouAreNotInClubMessage();
            }
        }
        else if (roomType == RoomType.Game)
        {
            
            if (PhotonNetwork.room != null)
            {
                // The game chat channel shares the Photon room name, so each match gets its own
                // channel; outside a room a fixed placeholder name is used.
                selectedChannelName = PhotonNetwork.room.name;
            }
            else
            {
                selectedChannelName = "InGameTemporaryRoom";
            }
            ChatManager.Instance.JoinChannel(selectedChannelName);

            if (currentChatLabel)
                currentChatLabel.TextKey = "Game Chat Room";

            if (!global)
                global = utiles.findChildByName(gameObject, "Global_button", false);
                
            Deselect(global, "world_chat_d");
            
            if (!local)
                local = utiles.findChildByName(gameObject, "Local_button", false);

            // In game mode the Local tab button is the one shown selected.
            Select(local, "country_chat");
            
            lastSelectedRoom = roomType;
        }

        // LoadChat then refills the view from the channel chosen above.
        chatView.ClearView();

        LoadChat();
    }

    void DoSend()
    {
        // Input is trimmed and newlines become spaces. Text longer than maxChars is cut, e.g. 130
        // characters with maxChars 100 sends the first 100. After sending, the field is cleared
        // and SelectInput is called after one second.
        string inputText = userInput.text.Trim();
        inputText = inputText.Replace("\n", " ");

        if (!string.IsNullOrEmpty(inputText))
        {
            if (inputText.Length > userInput.maxChars)
            {
                inputText = inputText.Substring(0, userInput.maxChars);
            }
            ChatManager.Instance.DoSend(selectedChannelName, inputText);
            userInput.text = string.Empty;
            inputText = string.Empty;
            
            Invoke("SelectInput", 1);
        }
        
    }

    void SelectInput()
    {
    }

	void ShowInvite ()
	{
        // Outside a Photon room the invite mode is not entered at all.
        if (PhotonNetwork.room == null) { return; }

        chatView.ShowPMButton = false;
		chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = true;

        Deselect(pmBtn, "send_msg1");
        Deselect(muteBtn, "mute_icon1");
        Select(inviteButton, "game_invite_p");

        if (chatView.ShowInviteButton)
        {
            // The stored flag makes the how-to popup appear only the first time invite mode is
            // opened.
            int isUsed = EncryptedPlayerPrefs.GetInt("invite_friends_is_used", 0);
            if (isUsed == 0)
            {
                EncryptedPlayerPrefs.SetInt("invite_friends_is_used", 1);
                GuiManager.ShowHowToUseInvite();
            }
        }

        chatView.Drag(Vector2.zero);
	}
	
	void ShowMute ()
	{		
        chatView.ShowPMButton = false;
		chatView.ShowMuteButton = true;
        chatView.ShowInviteButton = false;

        Deselect(pmBtn, "send_msg1");
        Select(muteBtn, "mute_icon_d");

        // Outside a room the invite button keeps the greyed image set in OnEnable.
        if (PhotonNetwork.room != null)
        {
            Deselect(inviteButton, "game_invite");
        }

        if (chatView.ShowMuteButton)
        {
            // As with invites, the mute how-to appears once, guarded by its own stored flag.
            int isUsed = EncryptedPlayerPrefs.GetInt("mute_friends_is_used", 0);
            if (isUsed == 0)
            {
                EncryptedPlayerPrefs.SetInt("mute_friends_is_used", 1);
                GuiManager.ShowHowToUseMute();
            }
        }
        chatView.Drag(Vector2.zero);
	}
	
	void ShowPM ()
	{				
        chatView.ShowPMButton = true;
		chatView.ShowMuteButton = false;
        chatView.ShowInviteButton = false;

        Select(pmBtn, "send_msg_d");
        Deselect(muteBtn, "mute_icon1");

        if (PhotonNetwork.room != null)
        {
            Deselect(inviteButton, "game_invite");
        }

        chatView.Drag(Vector2.zero);
	}

    void DoSendInGame()
    {
        // Unlike DoSend, newlines are kept, no length cap is applied and SelectInput runs
        // immediately.
        string inputText = userInput.text.Trim();

        if (!string.IsNullOrEmpty(inputText))
        {
            ChatManager.Instance.DoSend(selectedChannelName, inputText);
            userInput.text = string.Empty;
            inputText = string.Empty;

            SelectInput();
        }
    }

    /// <summary>
    /// True enables the input and send button with the blue texture and shows the connected label;
    /// false does the reverse with the grey texture.
    /// </summary>
    void SetState(bool state)
    {
        userInput.enabled = state;
        sendButton.collider.enabled = state;

        if (state)
        {
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_blue";
        }
        else
        {
            utiles.findChildByName<UITextureDynamic>(sendButton, "texture").File = "btn_grey";
        }

        if (connectedLabel)
        {
            ((GameObject)connectedLabel.gameObject).SetActive(state);
        }

        if (notConnectedLabel)
        {
            ((GameObject)notConnectedLabel.gameObject).SetActive(!state);
        }   
    }

    void LoadChat()
    {
        if ((ChatManager.Instance != null) && (!string.IsNullOrEmpty(selectedChannelName)))
        {
            // Cached messages load straight into the view with English as the language, and a zero
            // drag is issued 0.1 seconds later. Otherwise ChatManager is asked to load the channel
            // into this view.
            if (ChatManager.Instance.chatMsgs.ContainsKey(selectedChannelName))
            {
                List<object> msgs = ChatManager.Instance.chatMsgs[selectedChannelName];
                chatView.LoadChat(selectedChannelName, null, msgs.ToArray(), LanguageCode.EN);
                Invoke("Drag", 0.1f);
            }
            else
            {
                ChatManager.Instance.LoadChat(selectedChannelName, chatView);
            }
        }
    }

    void Drag()
    {
        chatView.Drag(Vector2.zero);
    }

    public void ClearChat()
    {
        chatView.ClearView();
    }

    void Update()
    {
        // The check runs once elapsed passes interval. At 60 frames per second that is roughly
        // every 360 frames.
        elapsed += Time.deltaTime;

        // Like OnEnable, this checks chatClient for null before reading CanChat.
        if (elapsed > interval)
        {
            elapsed = 0.0f;

            if (ChatManager.Instance != null)
            {
                bool isBlocked = true;
                // Same test as OnEnable: reinitialize ChatManager and grey the input while the
                // client exists but cannot chat.
                if (isBlocked == true && ChatManager.Instance.chatClient != null && !ChatManager.Instance.chatClient.CanChat)
                {
                    ChatManager.Instance.Init();
                    SetState(false); 
                    return;
                }
            }
        }


    }

    /// <summary>
    /// A click on the current room does nothing. Otherwise Init is restarted. Its 0.2 second delay
    /// means OnAR or OnEN below runs before the channel is reloaded.
    /// </summary>
    public void OnGlobal()
    {
        if (roomType == RoomType.Global)
            return;

        roomType = RoomType.Global;
        
        StartCoroutine(this.Init());

        if (lastSelectedLanguage == LanguageCode.AR)
        {
            OnAR();
        }
        else
        {
            OnEN();
        }
    }

    public void OnLocal()
    {
        if (roomType == RoomType.Local)
            return;

        roomType = RoomType.Local;
        
        StartCoroutine(this.Init());

        if (lastSelectedLanguage == LanguageCode.AR)
        {
            OnAR();
        }
        else
        {
            OnEN();
        }
    }

    public void OnGame()
    {
        if (roomType == RoomType.Game)
            return;

        roomType = RoomType.Game;

        StartCoroutine(this.Init());

        if (lastSelectedLanguage == LanguageCode.AR)
        {
            OnAR();
        }
        else
        {
            OnEN();
        }
    }

    public void OnAR()
    {    
    }

    public void OnEN()
    {       
    }

    /// <summary>
    /// Select and Deselect both only set the back_bg texture; the image name passed in is what
    /// marks the state.
    /// </summary>
    void Select(GameObject btn, string image)
    {
        if (btn != null)
        {            
            utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
        }
    }
    void Deselect(GameObject btn, string image)
    {
        if (btn != null)
        {
            utiles.findChildByName<UITextureDynamic>(btn, "back_bg", false).File = image;
        }
    }

    /// <summary>
    /// Connecting reruns Init, which re-enables input and reloads the current channel.
    /// </summary>
    private void OnChatConnected()
    {
        StartCoroutine(this.Init());
    }

	private void OnChatStateChanged(ExitGames.Client.Photon.Chat.ChatState state)
	{
		// Only disables; input comes back through Init when OnChatConnected fires.
		if(!ChatManager.Instance.chatClient.CanChat)
		{
			SetState(false);
		}
	}

    /// <summary>
    /// Runs for every subscription result, whatever channels it lists. For a joined club channel
    /// the club members are added as friends. In game mode a join notice is sent to the room
    /// channel. Then, whenever a Photon room exists, ChatManager also sends its join-room message
    /// for that room.
    /// </summary>
    private void OnSubscribeChannel(string[] channels, bool[] results)
    {
        if (roomType == RoomType.Club && ChatManager.Instance.JoinedChannels.Contains(selectedChannelName))
        {
            if (DriftClubManager.instance.joinedClub != null && DriftClubManager.instance.joinedClub.members.Count > 0)
            {
                string[] memberList = DriftClubManager.instance.joinedClub.GetMemberInfo();
                ChatManager.Instance.chatClient.AddFriends(memberList);
            }
        }
        else if (roomType == RoomType.Game && PhotonNetwork.room != null)
        {
            ChatManager.Instance.DoSend(PhotonNetwork.room.name, "[00FF00]has joined the room!");
            photonRoomName = PhotonNetwork.room.name;
        }
        if (PhotonNetwork.room != null)
        {
            ChatManager.Instance.SendJoinRoomMessage(PhotonNetwork.room.name);
            photonRoomName = PhotonNetwork.room.name;
        }
    }

	private void OnReceiveChatMessage(string channelName, string[] senders, object[] messages)
    {
        if (chatView == null)
        {
            Debug.LogError("chatView == null");
            return;
        } 
        
		if(channelName != "Global")
		{
            string lastMsg = string.Empty;
            string lastSender = string.Empty;

            if (messages != null && messages.Length > 0)
            {
                // Only the last message is inspected, and it must be a ChatMessage or the cast
                // throws.
                ChatMessage msg = (ChatMessage)messages[messages.Length - 1];
                lastMsg = ((ChatMessage)msg).Message;
                lastSender = ((ChatMessage)msg).SenderName;
            }
            // For channels other than Global, join and leave notices reload the view with the
            // selected channel, only when the notice came from that channel.
            if ((lastMsg.Contains("[00FF00]has joined the room!") || lastMsg.Contains("[FF0000]has left the room!")) && channelName.Equals(selectedChannelName))
            {
                chatView.LoadChat(selectedChannelName, senders, messages, lastSelectedLanguage);
            }            
		}
		
        // The usual path: any batch for the selected channel reloads the view with these senders
        // and messages.
        if (!string.IsNullOrEmpty(selectedChannelName) && selectedChannelName.Equals(channelName))
        {
            chatView.LoadChat(selectedChannelName, senders, messages, lastSelectedLanguage);            
        }
    }
    #region Photon Callbacks
    /// <summary>
    /// Handles joining a room only while the lobby state is "ChatJoin" and only on non-master
    /// clients.
    /// </summary>
    public void OnJoinedRoom()
	{
        if (NetworkLobby.guiState != "ChatJoin") return;

		if(PhotonNetwork.isMasterClient) return;
		
		PhotonNetwork.SetLevelPrefix(0);
		// If the master's property table lacks gameStarted, false is written into the local copy
		// so the cast below has a value.
		if(!PhotonNetwork.masterClient.customProperties.ContainsKey("gameStarted"))
		{       
			PhotonNetwork.masterClient.customProperties["gameStarted"] = false;
		}
		
		if((bool)PhotonNetwork.masterClient.customProperties["gameStarted"])
		{   
			// A game already in progress makes this player mark itself started and load the room's
			// gameTrack level through NetworkLobby. The current network time is passed along.
			PhotonNetwork.player.customProperties["gameStarted"] = true;       
			string level = (string)PhotonNetwork.room.customProperties["gameTrack"];
			NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.LoadLevel(level, 1,(float)PhotonNetwork.time));
		}
		else
		{
			Manager man = FindObjectOfType(typeof(Manager)) as Manager;
			// Otherwise a Manager in the scene, if any, removes its commands after the current
			// scene.
			if(man)man.RemoveAllCommandsAfterScene(Application.loadedLevelName);    
		}
	}
	#endregion
}
