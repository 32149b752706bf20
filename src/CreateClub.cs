/*
 * Drives the club creation screen through three pages: a registration page offering the purchase,
 * the creation form, and a page showing the owned club. OnEnable picks the page from
 * DriftClubManager state and subscribes to club creation and store events, which OnDisable
 * removes. A purchase goes through ToggleUnlockButton, whose verification callback opens the form.
 * Submitting sends a new DriftClub to DriftClubManager.CreateClub, and its OnCreateClub result
 * shows a success message or an error.
 */
using UnityEngine;
using Prime31;

public class CreateClub : MonoBehaviour {

    private static CreateClub _instance;

    public UIInputDynamic nameInput;
    public UIInputDynamic titleInput;
    public UIInputDynamic descInput;
    public UITexture avatarImage;
    public UICheckbox isPublic;

    public GameObject registerationInfoPage;
    public GameObject createClubPage;
    public GameObject alreadyRegisteredPage;
    public GameObject infoPage;

    public bool buyInProgress = false;

    /// <summary>
    /// Finds the scene's CreateClub on first use and caches it. It returns null when none exists.
    /// </summary>
    public static CreateClub instance
    {
        get
        {
            if (_instance == null) _instance = (CreateClub)FindObjectOfType<CreateClub>();
            return _instance;
        }
    }

    void OnEnable()
    {
        loadAvatar(AvatarManager.myAvatarMedium);
        registerationInfoPage.SetActive(false);
        createClubPage.SetActive(false);
        alreadyRegisteredPage.SetActive(false);
        // With no owned club, the form shows if the club was already bought, and the registration
        // page shows if not. An owned club shows its info page.
        if (DriftClubManager.instance.ownedClub == null)
        {
            if (DriftClubManager.boughtClub) createClubPage.SetActive(true);
            else ShowRegisterationInfoPage();
        }
        else
        { 
            Debug.Log("Modify Club");
            ShowAlreadyRegisteredPage();
        }
        // The Buy child stays hidden while a purchase started by buyClub is still pending,
        // including after the page is enabled again.
        utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(!buyInProgress);
        DriftClubManager.OnCreateClub += OnCreateClub;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedAndroid;
    }

    void OnDisable()
    {
        DriftClubManager.OnCreateClub -= OnCreateClub;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedAndroid;
    }

    public void Refresh()
    {
        if (!this.gameObject.activeSelf) return;
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    /// <summary>
    /// A store purchase failure clears the pending flag and shows the Buy button again.
    /// </summary>
    void purchaseFailedAndroid(string error, int response)
    {
        buyInProgress = false;
        utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(true);
    }

    void ShowInfo()
    {
        GameObject go = (GameObject)Instantiate(infoPage);
        go.name = infoPage.name;
        GuiManager.PushGui(go, "(DriftClub)");
    }

    void buyClub()
    {
        Debug.LogError("buyClub");
        // Subscribes before starting the purchase. OnBuyClubSucceed removes itself after the first
        // verification.
        ToggleUnlockButton.OnInAppVerificationComplete += OnBuyClubSucceed;
        buyInProgress = true;
        ToggleUnlockButton.Instance.OnClubBuy();
        utiles.findChildByName(registerationInfoPage, "Buy").gameObject.SetActive(false);
    }
    void OnBuyClubSucceed()
    {
        buyInProgress = false;
        Debug.LogError("OnBuyClubSucceed");
        ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyClubSucceed;
        registerationInfoPage.SetActive(false);
        alreadyRegisteredPage.SetActive(false);
        createClubPage.SetActive(true);
    }

    void OnSubmit()
    {
        string error = string.Empty;
        // Only the name is required, and title and description may be empty.
        if (nameInput.text.Length < 1) error = "Name is missing";
        if (string.IsNullOrEmpty(error))
        {
            // isPublic comes from the checkbox state at the moment of submitting.
            DriftClub club = new DriftClub { name = nameInput.text, title = titleInput.text, description = descInput.text, isPublic = isPublic.isChecked };
            DriftClubManager.instance.CreateClub(club);
        }
        else
        {
            GuiManager.ShowCreateClubError(error);
        }        
    }

    /// <summary>
    /// Rejoins the owned club using its stored name and password.
    /// </summary>
    void OnRejoin()
    {
        DriftClubManager.instance.JoinClub(DriftClubManager.instance.ownedClub.club_info.name, DriftClubManager.instance.ownedClub.club_info.password);
    }

    void OnCreateClub(string error)
    {
        Debug.LogError("OnCreateClub 1 ");
        if (string.IsNullOrEmpty(error))
        {
            // For private clubs, the password is appended to the success message.
            string message = DriftClubManager.instance.ownedClub.club_info.name + " Club created successfully.";
            if(!DriftClubManager.instance.ownedClub.club_info.isPublic)
            {
                message += "\n Your Password is : " + DriftClubManager.instance.ownedClub.club_info.password;
            }
            GuiManager.ShowCreateClubMessage(this.gameObject, message);
        }
        else
        {
            GuiManager.ShowCreateClubError(error);
        }
    }

    /// <summary>
    /// Switches from the form to the owned-club page, which reads ownedClub, so it must be set by
    /// then.
    /// </summary>
    void OnCreateClubOK()
    {
        registerationInfoPage.SetActive(false);
        createClubPage.SetActive(false);
        ShowAlreadyRegisteredPage();
    }

    private void ShowAlreadyRegisteredPage()
    {
        alreadyRegisteredPage.SetActive(true);
        string message = DriftClubManager.instance.ownedClub.club_info.name;
        if (!DriftClubManager.instance.ownedClub.club_info.isPublic)
        {
            message += ".\nPIN : "+DriftClubManager.instance.ownedClub.club_info.password;
        }
        // The label is found by its exact name "Label : yourclubinfo" under the page.
        utiles.findChildByName<UILabel>(alreadyRegisteredPage, "Label : yourclubinfo", false).text = message;
    }

    private void ShowRegisterationInfoPage()
    {
        registerationInfoPage.SetActive(true);
    }

    void loadAvatar(Texture2D image)
    {
        // Falls back to a child named "avatar". Nothing changes if either that target or the image
        // is missing.
        if (avatarImage == null) avatarImage = utiles.findChildByName<UITexture>(this, "avatar");
        if (avatarImage != null && image != null)
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
            material.mainTexture = image;
            avatarImage.material = material;
        }
    }
}
