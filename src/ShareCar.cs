/*
 * Controls a share-to-unlock button for the selected garage car. OnSelectCarItem builds a product
 * ID from the car ID and looks up its configuration through NetworkChecker. It shows the button
 * with a count/max label and progress bar only for a locked car whose config has no positive
 * maxAdCount and whose share count is below maxShareCount. onShareClick opens the native share
 * sheet with a base64-encoded link and then calls GameData.Share for that product.
 */
using UnityEngine;

public class ShareCar : MonoBehaviour {

	public static ShareCar _instance;

    public static ShareCar  Instance
    {

        get { 



            // This falls back to a scene search when Awake has not yet assigned the instance.
            if(_instance == null )
            {
                _instance = FindObjectOfType<ShareCar>();
            }

            return _instance;
        }


        set { _instance = value; }
    }

    public GameObject button;
	public UILabel buttonLabel;
	public UILabel descriptionLabel;
	public UILabel adsNotLabel;
	public progressBarGUI progressBar;

	public Vector3 positionOffset;

	CarInformations currentCar;
	ToggleUnlockButton toggleUnlock;
	Vector3 buyButtonInitialPos = Vector3.zero;

    // Use this for initialization
    void Awake ()
    {
		Instance = this;

        toggleUnlock = FindObjectOfType<ToggleUnlockButton>();
		// The parent's starting position is kept so each selection can restore it, because
		// SetState moves the parent to positionOffset.
		buyButtonInitialPos = button.transform.parent.localPosition;
    }
    
    void OnEnable()
    {
    }

    public void OnSelectCarItem(CarInformations currCar)
    {
        
        if(currCar == null)
        {
            SetState(false);
            return;
        }

        if (NetworkChecker.Instance == null)
        {
            SetState(false);
            return;
        }

		string pid = currCar.carID;
		// For one bundle identifier, product IDs carry a DWS_ prefix. onShareClick repeats the
		// same rule, so both methods use the same key.
		if (GameConfig.bundleIdentifier == "com.norvotor.driftwars") 
		{
			pid = "DWS_" + pid;
		}

		ProductConfiguration config = NetworkChecker.Instance.GetProductConfigById(pid);
		// A positive maxAdCount hides the share button whatever the share progress.
		if (config != null && config.maxAdCount > 0) 
		{
			SetState(false);
			return;
		}

		if (toggleUnlock == null) 
		{
			toggleUnlock = FindObjectOfType<ToggleUnlockButton>();
			buyButtonInitialPos = button.transform.parent.localPosition;
		}
		// The position is reset before any early return, so a hidden button never keeps the offset
		// from an earlier selection.
		button.transform.parent.localPosition = buyButtonInitialPos;

		if (currCar == null)
        {
            SetState(false);
            return;
        }
        if (currCar.unlocked)
        {
            SetState(false);
            button.SetActive(false);
            return;
        }
		if (NetworkChecker.Instance == null)
        {
            SetState(false);
            return;
        }
		currentCar = currCar;
		int count = 0;
		// share_clicked maps product IDs to share counts. A missing dictionary or key counts as
		// zero.
		if ((GameData.Current.share_clicked != null) && GameData.Current.share_clicked.ContainsKey (pid)) 
		{
			count = GameData.Current.share_clicked [pid];
		}
		// Because of the count < max test, a zero maxShareCount hides the button for non-negative
		// counts, so the division below never gets a zero divisor.
		if (config != null && count < config.maxShareCount) 
		{
			buttonLabel.text = count + "/" + config.maxShareCount;
			// For example, 2 of 5 shares gives the label 2/5 and progress (int)(0.4 * 100) = 40.
			progressBar.progress = (int)(((float)count)/((float)config.maxShareCount) * 100);
			SetState (true);
		} 
		else 
		{
			SetState (false);
		}
		return;

    }
    private void onShareClick()
    {
        if (currentCar != null)
        {
            Debug.Log("Share is clicked");
			string pid = currentCar.carID;
			if (GameConfig.bundleIdentifier == "com.norvotor.driftwars") 
			{
				pid = "DWS_" + pid;
			}
			string shareMessage = "Help me get a FREE CAR, Download Now";
			// The payload joins the user ID, product ID and bundle identifier with semicolons
			// before base64 encoding.
			string str = ConfigFile.UserId + ";" + pid + ";" + GameConfig.bundleIdentifier;
			string code = VoxelBusters.Utility.StringExtensions.ToBase64(str);
			string url = "https://norvotor.example/store/invitation.php?data=" + code;
            Debug.Log("Share button clicked ...");
            VoxelBusters.NativePlugins.ShareSheet _shareSheet = new VoxelBusters.NativePlugins.ShareSheet();

            _shareSheet.Text    = shareMessage;
            _shareSheet.URL     = url;

            NPBinding.Sharing.ShowView(_shareSheet, finishedSharing);
			// This runs right after the sheet is shown, before finishedSharing reports any result.
			GameData.Share (pid);
        }
        else
        {
            Debug.LogError("No car selected");
        }

    }

    private void finishedSharing(VoxelBusters.NativePlugins.eShareResult _result)
    {
        Debug.Log("finishedSharing with result " + _result);
    }

    /// <summary>
    /// Hiding only deactivates the button. Showing also moves its parent to positionOffset and
    /// enables its collider and the description label.
    /// </summary>
    private void SetState(bool enable)
    {
		button.SetActive(enable);
        if (!enable)
            return;
		button.transform.parent.localPosition = positionOffset;
        button.collider.enabled = enable;
        descriptionLabel.gameObject.SetActive(enable);


        
    }

	/// <summary>
	/// Because it starts above 1, the first Update resets it to zero. After that it resets each
	/// time it passes one second.
	/// </summary>
	float elapsed = 2;
	// Update is called once per frame
	void Update () 
	{
		elapsed += Time.deltaTime;
		if (elapsed > 1) 
		{
			elapsed = 0;
		}
	}
}
