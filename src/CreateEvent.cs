/*
 * Manages the club event screen: a registration page offering a purchase, the event form, and a
 * page naming the current event. Create and Upgrade choose the page from DriftClubManager's owned
 * club, the joined club's event and the bought-event flags. A purchase goes through
 * ToggleUnlockButton and opens the form once verified. OnSubmit sends a new event or an upgrade
 * with an optional album image, and OnCreateEvent reports the result. The album picker and
 * creation callbacks are subscribed only while the object is enabled.
 */
using UnityEngine;
using Prime31;

public class CreateEvent : MonoBehaviour {

    private static CreateEvent _instance;

    public UIInputDynamic titleInput;    
    public UITexture image;
    public UIButtonMessage uploadImageButton;
    
    public GameObject registerationInfoPage;
    public GameObject createEventPage;
    public GameObject alreadyRegisteredPage;

    private Texture2D eventImage;

    public static CreateEvent instance
    {
        get
        {
            if (_instance == null) _instance = (CreateEvent)FindObjectOfType<CreateEvent>();
            return _instance;
        }
    }

    /// <summary>
    /// Every page is hidden first, so at most one is visible afterwards, and none if the ownership
    /// check fails.
    /// </summary>
    public void Create()
    {
        registerationInfoPage.SetActive(false);
        createEventPage.SetActive(false);
        alreadyRegisteredPage.SetActive(false);
        if (DriftClubManager.instance.ownedClub == null)
        {
            Debug.LogError("CreateEvent : You can't come to this gui if you don't own any club");
            return;
        }

        // joinedClub must be non-null here. A club without an event shows the form if any paid
        // tier was bought, and the registration page if not.
        if (DriftClubManager.instance.joinedClub.club_event == null)
        {
            if (DriftClubManager.boughtEventPremium || DriftClubManager.boughtEventGold || DriftClubManager.boughtEventPlatinum)
            {
                SetupEventsGUI();
            }
            else
                registerationInfoPage.SetActive(true);
        }
        else
        {
            Debug.Log("Modify Event");
            alreadyRegisteredPage.SetActive(true);
            alreadyRegisteredPage.GetComponentInChildren<UILabel>().text = "You already in Event " + DriftClubManager.instance.joinedClub.club_event.title;
        }
    }

    public void Upgrade()
    {
        // An upgrade applies only to a club that already has an event; otherwise nothing changes.
        // In the bought case only createEventPage is turned on, and the other pages keep their
        // state.
        if (DriftClubManager.instance.joinedClub.club_event != null)
        {
            if (DriftClubManager.boughtEventPremium || DriftClubManager.boughtEventGold || DriftClubManager.boughtEventPlatinum)
            {
                SetupEventsGUI();
            }
            else
            {
                registerationInfoPage.SetActive(true);
                createEventPage.SetActive(false);
                alreadyRegisteredPage.SetActive(false);
            }
        }
    }

    void Close()
    {
        DriftClubUIHandler.instance.EnableTab(DriftClubUIHandler.instance.myClub.gameObject);
    }

    void OnEnable()
    {
        DriftClubManager.OnCreateEvent += OnCreateEvent;
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
    }

    void OnDisable()
    {
        DriftClubManager.OnCreateEvent -= OnCreateEvent;
        Prime31.EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
    }

    public void Refresh()
    {
        if (!this.gameObject.activeSelf) return;
    }

    void SetupEventsGUI()
    {
        createEventPage.SetActive(true);
    }

    public void buyEvent(string id)
    {
        // OnBuyEventSucceed removes itself after the first verification, so each later buy
        // subscribes again.
        ToggleUnlockButton.OnInAppVerificationComplete += OnBuyEventSucceed;
        ToggleUnlockButton.Instance.OnClubEventBuy(id);
    }
    
    void OnBuyEventSucceed()
    {
        ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyEventSucceed;
        registerationInfoPage.SetActive(false);
        alreadyRegisteredPage.SetActive(false);
        createEventPage.SetActive(true);
    }

    void OnSubmit()
    {
        string error = string.Empty;
        if (titleInput.text.Length < 1) error = "Title is missing";

        if (string.IsNullOrEmpty(error))
        {
            // The tier is the first bought flag in the order Premium, Gold, Platinum. For example,
            // with Gold and Platinum both bought it is Gold, and with none it stays None.
            DriftClubEventType type = DriftClubEventType.None;
            if(DriftClubManager.boughtEventPremium) type = DriftClubEventType.Premium;
            else if (DriftClubManager.boughtEventGold) type = DriftClubEventType.Gold;
            else if (DriftClubManager.boughtEventPlatinum) type = DriftClubEventType.Platinum;
            DriftClubEvent e = new DriftClubEvent { clubID = DriftClubManager.instance.ownedClub.club_info.ID, title = titleInput.text, description = "", type=type };
            if (DriftClubManager.instance.joinedClub.club_event == null)
            {
                // eventImage stays null unless an album image was loaded.
                DriftClubManager.instance.CreateEvent(e, eventImage);
            }
            else
            {
                // Reusing the existing event's ID makes this submission an upgrade of that event.
                e.ID = DriftClubManager.instance.joinedClub.club_event.ID;
                DriftClubManager.instance.UpgradeEvent(e, eventImage);
            }
        }
        else
        {
            GuiManager.ShowCreateEventError(error);
        }        
    }

    void OnCreateEvent(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            // The title is read from joinedClub.club_event, which must already be set when the
            // callback arrives.
            GuiManager.ShowCreateEventMessage(this.gameObject, DriftClubManager.instance.joinedClub.club_event.title);
        }
        else
        {
            GuiManager.ShowCreateEventError(error);
        }
    }

    void OnCreateClubEventOK()
    {
        registerationInfoPage.SetActive(false);
        alreadyRegisteredPage.SetActive(false);
        createEventPage.SetActive(false);
    }
    void loadEventImage(Texture2D event_image)
    {
        // Falls back to a child named "avatar" for the preview.
        if (image == null) image = utiles.findChildByName<UITexture>(this, "avatar");
        if (image != null && event_image != null)
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = event_image;
            image.material = material;
        }
    }

    void UploadImage()
    {
        // The chosen picture arrives through albumChooserSucceededEvent, which imageLoaded handles
        // while this object is enabled.
        Prime31.EtceteraAndroid.promptForPictureFromAlbum("albumImage.png");
    }

    public void imageLoaded(string imagePath)
    {
        if (string.IsNullOrEmpty(imagePath))
        {
            Debug.LogError("imagePath is null");
            return;
        }

        Debug.Log("albumChooserSucceededEvent: " + imagePath);
        Debug.Log("image size: " + EtceteraAndroid.getImageSizeAtPath(imagePath));
        
        // prepare the image
        EtceteraAndroid.scaleImageAtPath(imagePath, 0.1F);

        // The texture is read after the scaling call, so it reflects the scaled file.
        eventImage = EtceteraAndroid.textureFromFileAtPath(imagePath);

        // A null texture is only logged. eventImage stays null and a submit goes ahead without an
        // image.
        if (eventImage != null)
        {
            loadEventImage(eventImage);
        }
        else
        {
            Debug.LogError("EtceteraAndroid.textureFromFileAtPath : "+imagePath+" is null...");
        }
    }
}
