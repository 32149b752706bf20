/*
 * Controls the inbox screen, reached through a lazily found singleton. Show checks sign-in and ban
 * status, refreshes if already visible, and otherwise turns on the GUI camera and calls OnEnable
 * by hand to run Refresh. Refresh reopens the last tab the user chose. Failing that, it opens the
 * first tab with something new, in the order unread messages, friend requests, unread news, then
 * global chat. OnBack unwinds an open chat or news details before closing, and closing calls
 * OnDisable by hand.
 */
using UnityEngine;

public class InboxUIHandler : MonoBehaviour
{
    /// <summary>
    /// Show uses this flag to choose between a fresh open and a refresh; OnBack and OnClose clear
    /// it.
    /// </summary>
    public static bool isVisible = false;
    static InboxUIHandler _instance;
    public static InboxUIHandler instance
    {
        get
        {
            if(_instance == null)
            {
                _instance  = FindObjectOfType<InboxUIHandler>();
            }
            return _instance;
        }
    }

    public GameObject guiCamera;
    public GameObject globalChatRoom;
    public InboxPage    inbox;
    public FriendsPage  friends;
    public NewsPage     news;
    public NewsDetails  newsDetails;
    public SettingsPage settings;
    public InboxChatRoom chatRoom;

    public GameObject globalChatButton;
    public GameObject inboxButton;
    public GameObject friendsReqButton;
    public GameObject newsButton;
    public Transform tabs;
    public GameObject adBannerBg;
    public GameObject bgGarage;

    public bool enableInboxTab = false; // set true if we have new item to show inbox tab

    /// <summary>
    /// OnTabSelect stores this tab and Refresh clicks it again. Show clears it when already
    /// visible, so the priority choice runs afresh.
    /// </summary>
    GameObject lastTabSelected = null;
    GameObject lastPage = null;

    void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Also called directly by OnBack and OnClose. The banner is removed one second later through
    /// Invoke.
    /// </summary>
    void OnDisable()
    {
        Reset();
        enableInboxTab = false; // new Item tab always false
        Invoke ("HideAd", 1f);
    }

    public void Refresh()
    {
        if(!gameObject.activeSelf)
            return; //prevent tabs auto highlite

        if(NetworkChecker.CheckInternetConnection())
        {

            // reset Activating tab
            foreach(Tab tab in tabs.GetComponentsInChildren<Tab>())
            {
                // Clears activateOnStart on every tab so only the tab chosen below keeps it.
                tab.activateOnStart = false;
            }

            if(lastTabSelected != null)
            {
                lastTabSelected.GetComponent<Tab>().activateOnStart = true;
                lastTabSelected.SendMessage("OnClick");
            }
            else
            {   
                // Example: with 2 unread messages and 1 request, the inbox tab wins. With no
                // messages but 1 request, the requests tab opens. With nothing new, global chat
                // opens and enableInboxTab stays false.
                if(InboxManager.instance.totalUnreadMsgsCount > 0)
                {
                    // The chat view overlay is hidden before switching to the inbox, requests or
                    // news tab.
                    if (ChatView.instance != null && ChatView.instance.anchor!= null) {
                        ChatView.instance.anchor.SetActive(false);
                    }
                    enableInboxTab = true;
                    inboxButton.GetComponent<Tab>().activateOnStart = true;
                    inboxButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                else if(InboxManager.instance.totalRequestsCount > 0)
                {
                    if (ChatView.instance != null && ChatView.instance.anchor!= null) {
                        ChatView.instance.anchor.SetActive(false);
                    }
                    enableInboxTab = true;
                    friendsReqButton.GetComponent<Tab>().activateOnStart = true;
                    friendsReqButton.SendMessage("OnClick");
                }
                else if(InboxManager.instance.totalUnreadNewsCount > 0)
                {
                    if (ChatView.instance != null && ChatView.instance.anchor!= null) {
                        ChatView.instance.anchor.SetActive(false);
                    }
                    enableInboxTab = true;
                    newsButton.GetComponent<Tab>().activateOnStart = true;
                    newsButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    enableInboxTab = false;
                    globalChatButton.GetComponent<Tab>().activateOnStart = true;
                    globalChatButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
            }
            
        }
        else
        {
            // When offline, drops the last progress indicator, deactivates every page and clears
            // the GUI stack.
            GuiManager.DestroyLastProgress();
            DisableAll();
            GuiManager.ClearGui();
        }
    }

    private void CloseChatView () {
        if (ChatView.instance) {
            ChatView.instance.anchor.SetActive(false);
        }
    }

    public void DisableAll()
    {
        globalChatRoom.gameObject.SetActive(false);
        inbox.gameObject.SetActive(false);
        friends.gameObject.SetActive(false);
        news.gameObject.SetActive(false);
        newsDetails.gameObject.SetActive(false);
        settings.gameObject.SetActive(false);
        chatRoom.gameObject.SetActive(false);
    }

    void OnTabSelect(GameObject tab)
    {
        lastTabSelected = tab;

        // Selecting the global chat tab resets the chat view's drag position. Every selection also
        // hides the chat room and news details through Reset.
        if(tab == globalChatRoom && ChatView.instance != null)
            ChatView.instance.Drag(Vector2.zero); //reset if on chatview

        Reset();
    }

    public void OpenChat(IMResponeFriend frnd, GameObject page)
    {
        // The return page is stored before all pages are hidden, then the friend's full message
        // list is loaded.
        lastPage = page;
        DisableAll();
        chatRoom.gameObject.SetActive(true);
        chatRoom.LoadChat(frnd, InboxManager.instance.GetUserMessages(frnd.friendID));
    }

    public void CloseChat()
    {
        chatRoom.gameObject.SetActive(false);
        if(lastPage != null)
        {
            lastPage.SetActive(true);
        }
    }

    public void OpenNews(IMNews news)
    {
        DisableAll();
        newsDetails.Setup(news);
        InboxManager.instance.MarkNewsAsRead(news);
    }

    public void Reset()
    {
        chatRoom.gameObject.SetActive(false);
        newsDetails.gameObject.SetActive(false);
    }

    public void Show()
    {
        // Unauthenticated users get a sign-in prompt and banned users get a ban message; neither
        // case opens the inbox.
        if(!InboxManager.instance.authenticated)
        {
            NetworkChecker.Instance.AskSignIn();
            return;
        }

        if ( PlayerConfig.isBanned) {
            GuiManager.ShowBanMessage (gameObject, PlayerConfig.message, PlayerConfig.timeLeft, PlayerConfig.banType);
            return;
        }

        if(isVisible == true)
        {
            lastTabSelected = null;
            Refresh();
            return; //if its already visible just refresh
        }    


        GuiManager.ClearGui();
        guiCamera.SetActive(true);
        isVisible = true;
        // Called by hand to run Refresh, which returns early unless the object itself is active.
        OnEnable();

        ShowAd();
    }

    void ShowAd(){
        // Banners and the garage background apply only in a garage scene. There the banner appears
        // after one second, and its background shows only when a top banner is available and
        // allowed.
        bool isGarage = NetworkChecker.IsGarage(Application.loadedLevelName);

        if(isGarage) {
            if (AdManager.IsBannerAdAvailable(GoogleMobileAds.Api.AdPosition.Top) && AdManager.ShouldShowPMBannerAds()) {
                Invoke("ShowBannerAd", 1f);
                adBannerBg.SetActive(true);
            } else {
                adBannerBg.SetActive(false);
            }
            bgGarage.SetActive(true);
        } else {
            adBannerBg.SetActive(false);
            bgGarage.SetActive(false);
        }
    }

    void ShowBannerAd () {
        AdManager.ShowPMBannerAd(GoogleMobileAds.Api.AdPosition.Top);
    }

    public void HideAd(){
        bool isGarage = NetworkChecker.IsGarage(Application.loadedLevelName);
        if(isGarage){ 
            AdManager.DestroyBannerAd();
        }
    }
    public void OnBack()
    {
        // Back unwinds one level: the chat room returns to its source page and news details return
        // to the news list. Otherwise it closes the inbox just as OnClose does.
        if(chatRoom.gameObject.activeSelf)
        {
            CloseChat();
        }
        else if(newsDetails.gameObject.activeSelf)
        {
            newsDetails.gameObject.SetActive(false);
            news.gameObject.SetActive(true);
        }
        else
        {
            guiCamera.SetActive(false);
            isVisible = false;
            OnDisable();
            if(GUIManager.instance != null){
                GUIManager.instance.EnableChat();
            }

        }

    }

    public void OnClose()
    {
        guiCamera.SetActive(false);
        isVisible = false;
        OnDisable();
        if(GUIManager.instance != null){
            GUIManager.instance.EnableChat();
        }
    }
}
