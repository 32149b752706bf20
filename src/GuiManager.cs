using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiManager : MonoBehaviour {
	public static List<MonoBehaviour> KeyboardReceivers = new List<MonoBehaviour>();
	public UILabelDynamic message;
	private float messageTime = 0.0f;

	private static GuiManager _instance;
	public static GuiManager instance {
		get 
		{
			if(_instance == null)
			{
				_instance = (GuiManager)GameObject.FindObjectOfType(typeof(GuiManager));
			}
			return _instance;
		}
	}
	
	void Awak () {
		if (message != null) {
			message.enabled = false;
		}
		
		
	}

	void Start () {
		message.TextKey = string.Empty;
	}

	void FixedUpdate () {
		
		if (message == null) {
			return;
		}
		
		if(message.enabled) {
			if(messageTime <= 0) {
				HideMessage();
			}else {
				messageTime -= Time.fixedDeltaTime;	
			}
		}
	}

	private static GameObject lastMsg = null;
	private static GameObject lastProgress = null;
	private static GameObject lastLabel = null;
	private static GameObject serverUnderMaintenance = null;

	public enum GuiAddType {
		None,
		ReplaceLast,
		ReplaceAll,
		AddStack,
	}

	public class GuiElement {
		public  GuiElement parent = null;
		public GuiAddType addType = GuiAddType.None;
		public string name;
		public GameObject guiObj = null;
		public Stack<GuiElement> childs = new Stack<GuiElement>();
		public void ClearChilds()
		{
			while(childs.Count > 0)
			{
				GuiElement c = childs.Pop();
				clear(c);
			}
		}
	}

	
	public static Stack<GuiElement> gui_stack = new Stack<GuiElement>();
	private static void clear(GuiElement gui)
	{
		if(gui.guiObj)
		{
			GameObject.DestroyImmediate(gui.guiObj);
		}
			
		while(gui.childs.Count > 0)
		{
			GuiElement c = gui.childs.Pop();
			clear(c);
		}
	}

	public static void ClearGui()
	{
		while(gui_stack.Count > 0)
		{
			GuiElement g = gui_stack.Pop();
			clear(g);
		}
	
		DestroyLastProgress();
		
		if(CameraRotate.instance != null)
		{
			CameraRotate.instance.DisableRotating = 0;
			if(CameraRotate.instance.inputEnabled)
			{
				CameraRotate.instance.ShowArrow();
			}
		}
		if(InboxUIHandler.isVisible && InboxUIHandler.instance != null)
		{
			 InboxUIHandler.instance.OnClose();
		}
		if(GiftingPage.Visible&& GiftingPage.Instance != null)
		{
			GiftingPage.Instance.Hide();
		}

	}
	
	public static int ElementsCount {
		get {
			return gui_stack.Count;	
		}	
	}
	
	private static GameObject createGui(string prefab, string prefabName = "") {
		GameObject poOp = (GameObject)Resources.Load(prefab);
		if(poOp == null)
		{
			Debug.LogError("Can not find prefab "+prefab);
			return null;
		}
		GameObject obj = (GameObject)GameObject.Instantiate(poOp);
		
		if(string.IsNullOrEmpty(prefabName))
        {
			obj.name = prefab;
        }
		else
        {
			obj.name = prefabName;
        }
		
		return obj;
	}

	public static GameObject SetGui(GameObject gui,string parent = "")
	{
		if(gui == null)
		{
			Debug.LogError("gui is null");
			return null;
		}
		if(string.IsNullOrEmpty(parent))
		{
			ClearGui();
			GuiElement G = new GuiElement();
			G.name = gui.name;
			G.guiObj = gui;
			
			gui_stack.Push(G);
			return G.guiObj;
		}
		
		GuiElement g =  peek_gui(parent);
		g.ClearChilds();
		GuiElement g1 = new GuiElement();
		g1.name = gui.name;
		g1.parent = g;
		g1.guiObj = gui;
		g.childs.Push(g1);
		
		return g1.guiObj;
	}
	
	public static GameObject SetGui (string gui, string parent = "") {
		return SetGui(createGui(gui, string.Empty), parent);
	}
	
	public static GameObject PushGui(GameObject guiObj, string parent = "") {
		if(!string.IsNullOrEmpty(parent))
		{
			GuiElement _parent = peek_gui(parent);
			GuiElement g = new GuiElement();
			g.parent = _parent;
			g.name = guiObj.name;
			g.guiObj = guiObj;
			if(_parent == null)
			{
				Debug.LogError("Can not find : " + parent);
			}
			else
			{
				if(_parent.childs.Count > 0)
				{
					GuiElement lastgui = _parent.childs.Peek();
					
					GameObject.DestroyImmediate(lastgui.guiObj);
					if(lastgui.name == guiObj.name)
						_parent.childs.Pop();
					
				}
				_parent.childs.Push(g);
			}
				
		}
		else
		{
			GuiElement g = new GuiElement();
			g.name = guiObj.name;
			g.guiObj = guiObj;
			
			if(gui_stack.Count > 0)
			{
				GuiElement lastgui = gui_stack.Peek();
				GameObject.DestroyImmediate(lastgui.guiObj);
			}
			gui_stack.Push(g);
		}
		return guiObj;
	}
	
	public static GameObject PushGui(string gui, string parent = "") {
		return PushGui(createGui(gui, string.Empty), parent);
	}
	
	public static void Pop() {
		GuiElement g = peek_gui(string.Empty);
		if(g != null && g.guiObj != null)
			handle_gui_escape(g);
	}

	private static GuiElement peek_gui(string name = "")
	{
		if(gui_stack.Count == 0)
			return null;
		if(string.IsNullOrEmpty(name))
		{
			GuiElement gui =  gui_stack.Peek();
			while(gui.childs.Count > 0)
			{
				gui = gui.childs.Peek();
			}
				
			return gui;
		}
		GuiElement g = gui_stack.Peek();
		if(g.name == name)
		{
			return g;
		}	
		while(g.childs.Count > 0)
		{
			g =  g.childs.Peek();
			if(g.name == name)
				return g;	
		}

		return null;
	}

	void Update() {
#if UNITY_STANDALONE || UNITY_EDITOR
		if(Input.GetKeyDown(KeyCode.Escape)) {
			OnEscape();
			return;
		} else if(Input.GetKeyDown(KeyCode.Menu)) {
			return;
		}
#endif
		while(KeyboardReceivers.Count>0 && KeyboardReceivers[0] == null)
			KeyboardReceivers.RemoveAt(0);
	}
	
	public static void OnEscape()
	{
		if(InboxUIHandler.isVisible && ReviewSystem.Instance == null)
		{
			InboxUIHandler.instance.OnBack();
		}
		if(GiftingPage.Visible && GiftingPage.Instance != null)
		{
			GiftingPage.Instance.Hide();
		}
			
	
		GuiElement g = peek_gui();
		while(g != null && g.guiObj == null)
		{
			handle_gui_escape(g);
			g = peek_gui();
		}
		if(g != null && g.guiObj != null)
		{
			handle_gui_escape(g);
		}
		else {
			if(RelayGUIInput.instance!=null)
			{
				GameObject.Find("Pause Button").SendMessage("OnPress",true);
				GameObject.Find("Pause Button").SendMessage("OnClick");				
			}
			#if UNITY_IPHONE || UNITY_ANDROID || UNITY_STANDALONE_OSX || UNITY_STANDALONE_OSX
			else if(NetworkChecker.IsGarage(Application.loadedLevelName)) {
				GameObject m = ShowApplicationQuitConfirmation(instance.gameObject);
				SetGui(m);
	        }
			#endif		
		}
		
		if(gui_stack.Count == 0 && CameraRotate.instance != null)
			CameraRotate.instance.DisableRotating = 0;
	}
    private void onQuitApplication()
    {
        Application.Quit();
    }
    private void ignoreQuitApplication()
    {
    }
    
	private static void handle_gui_escape(GuiElement gui) {
		Debug.Log("handle_gui_escape : "+gui.name);
		if(gui.guiObj != null)
			GameObject.DestroyImmediate(gui.guiObj);
		else
			Debug.LogError("Can not find " + gui.name);
		GuiElement last = null;
		if(gui.parent == null)
		{
			gui_stack.Pop();
			if(gui_stack.Count > 0)
			{
				last = gui_stack.Peek();
				if(last.guiObj == null)
				{
					last.guiObj = createGui(last.name);
				}
			}
		}
		else if(gui.parent.childs.Count > 0)
		{
			last = gui.parent.childs.Pop();
			if(last != gui)
				Debug.LogError("Poped gui and last gui are not same ");
			if(gui.parent.childs.Count > 0)
			{
				last = gui.parent.childs.Peek();
				if(last.guiObj == null)
				{
					last.guiObj = createGui(last.name);
				}
			}
			
		}
		
		if(gui.name == "select_mode_gui")
		{
			handle_gui_escape(gui.parent);
		}
	}
	
	
	public static void DestroyOkMessage()
	{
		DestroyLastMessage();
	}

	public static void DestroyMessageTwoButtons()
	{
		DestroyLastMessage();
	}
	
	private void HideMessage() {
		if (message == null) {
			return;
		}
		
		//hide the backgound for "message"
		message.transform.parent.parent.parent.camera.enabled=false;
		//hide the "message"
		message.enabled=false;
	}
	
	private void showProfileConflict() {
		
	}
	
	private static void ShowProfileConflict(GameObject sender, string message, string button1Text, string button2Text, 
								string button1Command, string button2Command, string extraInfo = "")
	{
	}
	
	public static RewardClaimGui ShowRewardClaim(List<RewardsChecker.MergedReward> rewards) {
		GameObject claim_gui =  SetGui("claim_reward");
		var gui = claim_gui.GetComponent<RewardClaimGui>();
		gui.Rewards = rewards;
		gui.debugIndex = rewards.Count;
		Debug.Log("Show RewardClaimGui : index  "+gui.debugIndex);
		
		return gui;
	}

	void OnLevelWasLoaded() {
		ClearGui();
	}

	private GameObject createMessage(string prefabName) {
		GameObject prefab = (GameObject) Resources.Load(prefabName, typeof(GameObject));
		GameObject obj = (GameObject) Instantiate(prefab);
		obj.name = prefabName;
		return obj;
	}

	private static void DestroyLastMessage() {
		if (lastMsg != null) {
			GameObject.Destroy(lastMsg);
		}
	}
	
	private void onNameChanged(MessageInput input)
	{
		if(input.Text.Trim() == string.Empty)
			input.Owner.Buttons[0].gameObject.SetActive(false);
		else
			input.Owner.Buttons[0].gameObject.SetActive(true);
	}

	public static GameObject ShowEnterNameMessage(GameObject sender, string defaultName) {
		DestroyLastProgress();
		DestroyLastMessage();

		GameObject msg = GuiManager.createGui("Messages/EnterName");
		Message m = msg.GetComponent<Message>();
		m.Inputs[0].Receiver = sender;
		m.Inputs[0].Action = "onNameChanged";
		m.Inputs[0].Text = defaultName;
		if(string.IsNullOrEmpty(defaultName))
			m.Buttons[0].gameObject.SetActive(false);
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOK";
		return msg;
	}
	
	
	public static GameObject ShowEnterEmailMessage(GameObject sender, string defaultInput) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/EnterEmail");
		Message m = msg.GetComponent<Message>();
		m.Inputs[0].Text = defaultInput;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOK";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnCancel";
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowCaptchaMessage(GameObject sender, string captchaString) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/Captcha");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = captchaString;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOK";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnCancel";		
		lastMsg = msg;
		return msg;
	}
	

	public static GameObject ShowEditPlayerName(GameObject sender, string defaultName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/EditPlayerName");
		Message m = msg.GetComponent<Message>();
		m.Inputs[0].Text = defaultName;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOKEditPlayerName";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnCancelEditPlayerName";
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowEditEmail(GameObject sender, string defaultEmail) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/EditEmail");
		Message m = msg.GetComponent<Message>();
		m.Inputs[0].Text = defaultEmail;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOKEditPlayerEmail";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnCancelEditPlayerEmail";		
		lastMsg = msg;
		return msg;
	}
	
	
	public static GameObject ShowEnterPasswordMessage(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/EnterPassword");
		Message m = msg.GetComponent<Message>();
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnPasswordSubmit";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnPasswordCancel";		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowBundleBuyConfirmation(GameObject sender, string text) {
		DestroyLastProgress();
		DestroyLastMessage();

		GameObject msg  = GuiManager.createGui("Messages/BundleBuyConfirmation");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = text;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_OnBuy";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowApplicationQuitConfirmation(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/ApplicationQuitConfirmation");
        Message m = msg.GetComponent<Message>();
        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "onQuitApplication";
        m.Buttons[1].Receiver = sender;
        m.Buttons[1].Action = "ignoreQuitApplication";
        lastMsg = msg;
        return msg;
    }

	public static GameObject ShowOverrideReplayConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OverrideReplayConfirmation");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "onOverrideYes";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "onOverrideNo";
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowDeleteReplayConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/DeleteReplayConfirmation");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "onDeleteYes";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "onDeleteNo";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowReportMessage(GameObject sender) {
            DestroyLastProgress();
            DestroyLastMessage();

            GameObject msg  = GuiManager.createGui("Messages/ReportPlayer");
            Message m = msg.GetComponent<Message>();

            m.Buttons[0].Receiver = sender;
            m.Buttons[0].Action = "_DoReportOK";


            lastMsg = msg;
            return msg;
    }
	
	public static GameObject ShowUploadImageMessage(GameObject sender, Texture2D image) {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg  = GuiManager.createGui("Messages/UploadImage");
        Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "_DoUploadOK";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "_DoUploadCancel";
		
		var go = utiles.findChildByName(msg, "image", false);
		var uiTexture = go.GetComponent<UITexture>();
		Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
		mat.mainTexture = image;
		uiTexture.material = mat;

        lastMsg = msg;
        return msg;
    }
	
	public static GameObject ShowMuteMessage(GameObject sender, string playerName) {
            DestroyLastProgress();
            DestroyLastMessage();

            GameObject msg  = GuiManager.createGui("Messages/MutePlayer");
            Message m = msg.GetComponent<Message>();

            m.Buttons[0].Receiver = sender;
            m.Buttons[0].Action = "_DoMuteOK";
			m.Captions[1].Text = playerName;


            lastMsg = msg;
            return msg;
    }

	public static GameObject ShowAddFriendMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/AddFriend");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoAddFriendOK";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowDeleteChatMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/DeleteChat");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoDelete";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowDeleteFriendMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/DeleteFriend");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoDeleteFriendOk";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowMuteFriendMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/MuteFriend");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoMuteFriendOK";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowBlockFriendMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/BlockFriend");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoBlockFriendOK";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}	

	public static GameObject ShowUserIsBlockedMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/UserIsBlocked");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = string.Empty;
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}

    public static GameObject ShowPrivateMessage(GameObject sender, string defaultInput, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/PrivateMessage");
		Message m = msg.GetComponent<Message>();
		m.Inputs[0].Text = defaultInput;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOK";
		m.Captions[0].Text = playerName;
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnCancel";
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowInviteMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/InvitePlayer");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoInviteOK";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowJoinMessage(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/JoinPlayer");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "_DoJoinOK";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowKickPlayerFromClubConfirmation(GameObject sender, string playerName) {
		DestroyLastProgress();
		DestroyLastMessage();

		GameObject msg  = GuiManager.createGui("Messages/KickPlayerFormClubConfirmation");
		Message m = msg.GetComponent<Message>();

		m.Captions[1].Text = playerName;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "DoKick";

		lastMsg = msg;
		return msg;
	}

    public static GameObject ShowNoMemberSelected() {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/NoMemberSelected");
        Message m = msg.GetComponent<Message>();

        lastMsg = msg;
        return msg;
    }

	public static GameObject ShowReportImageConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ReportImageConfirmation");
		Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnReportImageOk";
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowReportNameConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ReportNameConfirmation");
		Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnReportNameOk";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowReportPlayerText(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ReportPlayerText");
		Message m = msg.GetComponent<Message>();
	
        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnReportTextOk";
		m.Buttons[1].Receiver = sender;
        m.Buttons[1].Action = "OnReportTextCancel";
		m.Inputs[0].Receiver = sender;
        m.Inputs[0].Action = "OnReportText";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowLeaveClubConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/LeaveClubConfirmation");
		Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "_DoLeaveOK";
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowReportClubConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ReportClubConfirmation");
		Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "_DoReportOK";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowYouMustSignToGameCenter(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/YouMustSignToGameCenter");
		Message m = msg.GetComponent<Message>();

		m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "SignIn";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject SelectYourFootballTeam(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg = GuiManager.createGui("Messages/SelectYourFootballTeamMessage");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnFootballRed";
		m.Buttons[1].Receiver = sender;
		m.Buttons[1].Action = "OnFootballBlue";
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowYouMustSignIn(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/YouMustSignIn");
		Message m = msg.GetComponent<Message>();

		m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "SignIn";
		
		lastMsg = msg;
		return msg;
	}

    public static GameObject ShowYouMustSignInSteam(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/YouMustSignInSteam");
        Message m = msg.GetComponent<Message>();

        lastMsg = msg;
        return msg;
    }

    public static GameObject SteamNotConnected(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/SteamNotConnected");
        Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnQuit";

        lastMsg = msg;
        return msg;
    }

    public static GameObject SteamNotAuthorize(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/SteamNotAuthorize");
        Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnQuit";

        lastMsg = msg;
        return msg;
    }

    public static GameObject ShowSteamOffline(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/SteamOffline");
        Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnQuit";

        lastMsg = msg;
        return msg;
    }

    public static GameObject ShowNoRatingSelected(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/NoRatingSelected");
        Message m = msg.GetComponent<Message>();

        m.Buttons[0].Receiver = sender;

        lastMsg = msg;
        return msg;
    }

	public static GameObject ShowEnterTextToProceed(GameObject sender)
	{
		DestroyLastProgress();
		GameObject msg = GuiManager.createGui("Messages/EnterTextToProceed");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnEnterTextToProceedOk";
		
		lastMsg = msg;
		return msg;
	}
	

	public static GameObject ShowBanMessage(GameObject sender,string message,string time, int banType) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/BanMessage");
		
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = time;
		m.Captions[1].Text = message;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnBanOk";


		utiles.findChildByName(msg, "Device", false).SetActive(banType==2);
		utiles.findChildByName(msg, "Account", false).SetActive(banType==1);		

		lastMsg = msg;
		
		return msg;
	}


    public static GameObject ShowAdminBanMessage(Action<string, int> onDone)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        var go = createGui("Messages/PrivateBanMessage");
        var m = go.GetComponent<PrivateBanMessage>();
        m.OnDone = onDone;
        return go;
    }


	public static GameObject ShowGiftBan() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/BanMessageGift");		
		Message m = msg.GetComponent<Message>();

		lastMsg = msg;
		
		return msg;
	}

	public static GameObject ShowReviewBan() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/BanMessageReview");		
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		
		return msg;
	}

    public static GameObject ShowSendWarningMessage(Action<string> onDone)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        var go = createGui("Messages/PMWarningMessage");
        var m = go.GetComponent<SendWarningMessage>();
        m.OnDone = onDone;

        lastMsg = go;

        return go;
    }

	public static GameObject ShowSignOutConfirmation(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/SignoutConfirmation");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "DoSignOut";
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowGiftSendConfirmation(GameObject sender, string playerName)
	{
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/GiftSendConfirmation");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "DoSendGift";
		m.Captions[1].Text = playerName;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowItemClaimConfirmation(GameObject sender, string itemName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ClaimItemConfirmation");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = itemName;
		m.Buttons[0].Receiver = sender;
        m.Buttons[0].Action = "OnYes";
        m.Buttons[1].Receiver = sender;
        m.Buttons[1].Action = "OnNo";
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowYouAreNotInClubMessage() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/YouAreNotInClub");
		Message m = msg.GetComponent<Message>();
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowCreateClubError(string error) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;

		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowCreateClubMessage(GameObject sender, string message) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = message;
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnCreateClubOK";
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowCreateEventError(string error) {
        Debug.LogError("Is this used?!!!");
	    return null;
	}

	public static GameObject ShowCreateEventMessage(GameObject sender, string eventTitle) {
        Debug.LogError("Is this used?!!!");
        return null;
	}
	
	public static GameObject ShowGetClubInfoMessage(string message) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = message;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowWrongPasswordMessage() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/WrongPassMessage");
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowWrongPasswordLength() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/WrongPassLength");
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowJoinClubError(string error)
	{
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowToggleLockClubError(string error) {
		DestroyLastProgress();
		DestroyLastMessage();

		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;

		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowClubKickError(string error) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowReportPlayerMessage(string error) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		
		m.Captions[0].Text = error;
		
		lastMsg = msg;
		return msg;
	}
	
	
	public static GameObject ShowEmailNotSupported() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/EmailNotSupported");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowProfileIsReloaded(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ProfileIsReloaded");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "LoadScene";
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowLogoutGameCenter() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/LogoutGameCenter");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowClaimFailed(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ClaimFailed");
		Message m = msg.GetComponent<Message>();
		
		m.Buttons[0].Receiver = sender;
		m.Buttons[0].Action = "OnOK";
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowFailedToGetRewards(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/FailedToGetRewards");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	
	public static GameObject ShowDontSkipVideoAd() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/DontSkipVideoAd");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowNoAdAvailable() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/NoAdAvailable");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowYouGotNosFromVideoAd() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/YouGotNosFromVideoAd");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowGoogleInAppDebugLabel(GameObject sender,string debugLabel) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = debugLabel;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowPurchaseFailedError(GameObject sender, string error) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowRestoreFailedError(GameObject sender, string error) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = error;
		
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowCustomMessage(string message) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = message;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowProductNotFound(GameObject sender, string pID) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ProductNotFound");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = pID;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowNoProductToPurchase(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/NoProductToPurchase");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowNoPlayerFound(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/NoPlayerFound");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowRestoreDone(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/RestoreDone");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowCongratulationsYouOwn(GameObject sender, string itemName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/CongratulationsYouOwn");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = itemName;
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowConnectThenTryAgain(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ConnectThenTryAgain");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowPMError(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/PMError");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}
	
	public static GameObject ShowServerNotRespondingTryLater(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/ServerNotRespondingTryLater");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowPurchaseSuccessful(GameObject sender, string onOk="") {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/PurchaseSuccessful");
		Message m = msg.GetComponent<Message>();
		if(!string.IsNullOrEmpty(onOk))
		{
			m.Buttons[0].Receiver = sender;
			m.Buttons[0].Action = onOk;
		}
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowAntiOfflineHackPurchaseMsg(GameObject sender) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/AntiOfflineHackPurchase");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}	
	
	public static GameObject ShowCongratulationsYouUnlocked(string carName) {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/CongratulationsYouUnlocked");
		Message m = msg.GetComponent<Message>();
		m.Captions[1].Text = carName;
		
		lastMsg = msg;
		return msg;
	}	

    public static GameObject ShowTransactionIsNull(GameObject sender)
    {
        DestroyLastProgress();
        DestroyLastMessage();

        GameObject msg = GuiManager.createGui("Messages/TransactionIsNull");
        Message m = msg.GetComponent<Message>();

        lastMsg = msg;
        return msg;
    }

	public static GameObject ShowConsumedPurchaseFailed(GameObject sender,string error)
	{
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/OKMessage");
		Message m = msg.GetComponent<Message>();
		m.Captions[0].Text = "consumePurchaseFailedEvent: \n"+error;
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowHowToUseInvite() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/HowToUseInvite");
		Message m = msg.GetComponent<Message>();
		
		lastMsg = msg;
		return msg;
	}

	public static GameObject ShowHowToUseMute() {
		DestroyLastProgress();
		DestroyLastMessage();
		
		GameObject msg  = GuiManager.createGui("Messages/HowToUseMute");
		Message m = msg.GetComponent<Message>();

		lastMsg = msg;
		return msg;
	}

	public static void DestroyLastProgress() {
		if (lastProgress != null) {
			GameObject.Destroy(lastProgress);
		}
	}
	
	public static GameObject ShowLoadingTopPlayers(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/LoadingTopPlayers", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}
	
	public static GameObject ShowNoStateToShow(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/NoStateToShow", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}
	
	public static GameObject ShowCreatingEvent(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/CreatingEvent", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}	

	public static GameObject ShowUpgradingEvent(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/UpgradingEvent", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}	

	public static GameObject ShowJoiningClub(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/JoiningClub", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}
	
	public static GameObject ShowLeavingClub(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/LeavingClub", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}
	
	public static GameObject ShowKickingPlayer(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/KickingPlayer", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowReportingPlayer(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/ReportingPlayer", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowLoadingImage(GameObject sender) {
		DestroyLastProgress();
		
		GameObject msg  = GuiManager.createGui("Messages/LoadingImage", "Progress");
		Message m = msg.GetComponent<Message>();
		
		lastProgress = msg;
		
		return msg;
	}

	public static GameObject ShowPleaseWait(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/PleaseWait", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowConnectingToServer(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/ConnectingToServer", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowFetchingData(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/FetchingData", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}
	
	public static GameObject ShowPreparingToPurchase(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/PreparingToPurchase", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowRestoring(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/Restoring", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowChangingClubState(GameObject sender) {
		DestroyLastProgress();

		GameObject msg  = GuiManager.createGui("Messages/ChangingClubState", "Progress");
		Message m = msg.GetComponent<Message>();

		lastProgress = msg;

		return msg;
	}

	public static GameObject ShowConnecting(float deleteAfter) {
		DestroyLastProgress();
		
		GameObject msg  = GuiManager.createGui("Messages/Connecting", "Progress");
		Message m = msg.GetComponent<Message>();

		m.TimeToDelete = deleteAfter;

		lastProgress = msg;
		
		return msg;
	}

	private static void DestroyLastLabel() {
		if (lastLabel != null) {
			GameObject.Destroy(lastLabel);
		}
	}


	private static GameObject ShowLabelMesasge(string label) {
		DestroyLastLabel();

		GameObject lbl  = GuiManager.createGui("Messages/"+label, "label");
		Vector3 pos = lbl.transform.localPosition;
		Quaternion rot = lbl.transform.localRotation;
		Vector3 scale = lbl.transform.localScale;

		lbl.transform.parent = instance.message.transform.parent;

		lbl.transform.localPosition = pos;
		lbl.transform.localRotation = rot;
		lbl.transform.localScale = scale;

		lastLabel = lbl;
		return lbl;
	}
	

	
	public static GameObject ShowCustomLabelMessage(string message, Color color, float period) {
		DestroyLastLabel();

		GameObject lbl = GuiManager.createGui("Messages/CustomLabelMessage", "label");
		Message m = lbl.GetComponent<Message>();
		m.GetComponent<UILabel>().text = message;
		m.TimeToDelete = period;
		
		Vector3 pos = lbl.transform.localPosition;
		Quaternion rot = lbl.transform.localRotation;
		Vector3 scale = lbl.transform.localScale;

		lbl.transform.parent = instance.message.transform.parent;

		lbl.transform.localPosition = pos;
		lbl.transform.localRotation = rot;
		lbl.transform.localScale = scale;

		lastLabel = lbl;
		return lbl;
	}

	public static void ShowServerStarted() {
		ShowLabelMesasge("ServerStarted");	
	}

	public static void ShowDriftClubIsNotAvailableInOffline() {
		ShowLabelMesasge("DriftClubIsNotAvailableInOffline");
	}





	public static void ShowYouDontHaveSoccerArena()
	{
		GameObject soccerArenaInfoPagePopup = (GameObject)Resources.Load("SoccerArenaInfoPage");
		GameObject obj = (GameObject)GameObject.Instantiate(soccerArenaInfoPagePopup);
	}
	
	public static void ShowServerIsUnderMaintenance() {
		if(serverUnderMaintenance != null)
			return;
		GameObject underMaintenancePopup = (GameObject)Resources.Load("Messages/ServerIsUnderMaintenance");
		serverUnderMaintenance = (GameObject)GameObject.Instantiate(underMaintenancePopup);
	}

	public static void ShowFriendsAreNotAvailableInOffline() {
		ShowLabelMesasge("FriendsAreNotAvailableInOffline");
	}

	public static void ShowDriftOnlineIsNotAvailableForOffline(string debug = "") {
		ShowLabelMesasge("DriftOnlineIsNotAvailableForOffline");
	}

	public static void ShowDriftOnlineIsNotAvailableForBadToken(string debug = "") {
		ShowLabelMesasge("DriftOnlineIsNotAvailableForBadToken");
	}

	public static void CannotFindRoom() {
		ShowLabelMesasge("CannotFindRoom");
	}

	public static void ShowTimeLimitExceeded() {
		ShowLabelMesasge("TimeLimitExceeded");
	}	
	public static void ShowGameIsOldVersion() {
		ShowLabelMesasge("GameIsOldVersion");
	}

	public static void ShowUpdateToJoin() {
		ShowLabelMesasge("UpdateToJoin");
	}

	public static void ShowRoomIsFull() {
		ShowLabelMesasge("RoomIsFull");
	}

	public static void ShowLessThanTwoMinutesLeft() {
		ShowLabelMesasge("LessThanTwoMinutesLeft");
	}

	public static void ShowProblemInConnectingServer() {
		ShowLabelMesasge("ProblemInConnectingServer");
	}
	
	public static void ShowFailedToJoinRoom() {
		ShowLabelMesasge("FailedToJoinRoom");
	}

	public static void ShowWaitingOtherPlayers() {
		ShowLabelMesasge("WaitingOtherPlayers");
	}

	public static void ShowHighDelay() {
        ShowLabelMesasge("HighDelay");
    }

	public static void ShowSpeedHackDetected() {

		ClearGui();
		GameObject g = createGui("Messages/SpeedHackDetected","SpeedHackDetected");
		DontDestroyOnLoad(g);
		SpeedHackChecker.speedHackDetected = true;
		CarMain.speedHackDetected = true;

		if (instance) {	
			instance.enabled = false;
		}

#if UNITY_IPHONE || UNITY_ANDROID || UNITY_STANDALONE_OSX || UNITY_STANDALONE_OSX
		var uiCameras = FindObjectsOfType<UICamera>();
		foreach(var uicam in uiCameras) {
			uicam.enabled = false;
		}
#endif

		if (CameraRotate.instance) {
			CameraRotate.instance.enabled = false;
		}	
		if(FingerGestures.Instance!=null)
			FingerGestures.Instance.enabled = false;
		if(RelayGUIInput.instance!=null)
			RelayGUIInput.instance.enabled = false;
	
		PhotonNetwork.Disconnect();
    }

	public static void ShowProgress(string text) {
		Debug.LogError("================== fix ShowProgress...."+text, instance);
	}

}
