/*
 * Drives one car-bundle tile in the shop. Setup copies a BundleItem, loads its icon and counts how
 * many of its cars are unlocked against the bundle size. When all are unlocked, the tile shows the
 * owned marker and the buy button goes inert; otherwise the button is live. OnBuy either opens a
 * confirmation when some cars are already owned or starts the purchase through ToggleUnlockButton,
 * and OnVerificationComplete re-counts ownership afterwards and refreshes the gifting cars.
 * Pressing or dragging the tile raises CameraRotate's rotation lock to a short minimum.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BundleCarIcon : MonoBehaviour {

    public string bundleId = string.Empty;
    public UITextureDynamic icon;
    public GameObject buyButton;
    public GameObject owned;

    public List<string> cars;

    public bool available;

    /// <summary>
    /// 1 when every listed car is unlocked, else 0; OnBuy only acts on 0.
    /// </summary>
    private int unlocked;

    private Color32 grayColor = new Color32(255, 255, 255, 255);
                                         

    // Use this for initialization
    void Start () 
	{
	}

    public void Setup(BundleItem item)
    {
        bundleId = item.id;
        cars = new List<string>(item.items.ToList());
        available = item.available;

        icon.File = bundleId;

        // For example, 3 cars with 2 unlocked gives 2 != 3, so unlocked is 0 and the buy button
        // stays usable. An empty car list gives 0 == 0, so unlocked is 1.
        unlocked = getCountOfAlreadyOwnedCars() != cars.Count ? 0 : 1;
        if (unlocked == 0)
        {
            DisableButton();
        }
        else
        {
            EnableButton();
        }
    }

    void OnDestroy()
	{

    }

    /// <summary>
    /// Marks the bundle as fully owned: the buy button stops taking clicks, and every MonoBehaviour
    /// found on its direct children is switched off.
    /// </summary>
    public void EnableButton() 
	{
        icon.TextureColor = Color.white;

        if (buyButton)
        {
            buyButton.collider.enabled = false;
            
            for (int i = 0; i < buyButton.transform.childCount; i++)
            {
                MonoBehaviour[] coms = utiles.getAllComponents<MonoBehaviour>(buyButton.transform.GetChild(i));
                foreach (MonoBehaviour b in coms)
                {
                    b.enabled = false;
                }
            }
        }
        
        if (owned)
        {
            owned.SetActive(true);
        }
    }

    /// <summary>
    /// Reverse of EnableButton: it restores the buy button's collider and child behaviours and
    /// hides the owned marker.
    /// </summary>
    public void DisableButton() 
	{
        icon.TextureColor = grayColor;
        
        if (buyButton)
        {
            buyButton.collider.enabled = true;
            
            for (int i = 0; i < buyButton.transform.childCount; i++)
            {
                MonoBehaviour[] coms = utiles.getAllComponents<MonoBehaviour>(buyButton.transform.GetChild(i));
                foreach (MonoBehaviour b in coms)
                {
                    b.enabled = true;
                }
            }
        }
        
        if (owned)
        {
            owned.SetActive(false);
        }
    }
    
    void OnPress(bool pressed){
        if (pressed)
        {
            CameraRotate cr = CameraRotate.instance;
            if (cr == null)
            {
                cr = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }

            if (cr == null)
            {
                return;
            }
            // Raises the lock to at least 0.2 but never shortens a longer one already set; a drag
            // uses 0.1.
            if (cr.DisableRotating < 0.2f)
            {
                cr.DisableRotating = 0.2f;
            }
        }
    }
    
    void OnDrag(Vector2 delta){
        CameraRotate cr = CameraRotate.instance;
        if (cr == null)
        {
            cr = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        if (cr == null)
        {
            return;
        }
        if (cr.DisableRotating < 0.1f)
        {
            cr.DisableRotating = 0.1f;
        }
    }

    void OnClick()
    {
        Debug.Log("BundleCarIcon onClick ");

    }

    public void OnBuy()
    {
        // Subscribes on each call, whatever branch follows; OnVerificationComplete removes itself
        // when it fires.
        ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;
        if (unlocked == 0)
        {
            int countOfOwnedCars = getCountOfAlreadyOwnedCars();
            if (countOfOwnedCars > 0)
            {
                // Shows, for example, 2/5 when two of five cars are already unlocked, and passes
                // this object along with it.
                GuiManager.ShowBundleBuyConfirmation(this.gameObject, countOfOwnedCars + "/" + cars.Count);
            }
            else
            {
                ToggleUnlockButton.Instance.OnBundleBuy(bundleId, onPurchaseBundleSuccess);
            }
        }
    }

    void onPurchaseBundleSuccess()
    {
        GiftingPage.Instance.GetGiftingCars();
    }

    /// <summary>
    /// Buys without the partial-ownership check, subscribing to verification just as OnBuy does.
    /// </summary>
    void _OnBuy()
    {
        ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;
        ToggleUnlockButton.Instance.OnBundleBuy(bundleId, onPurchaseBundleSuccess);
    }
    
    void OnVerificationComplete()
    {
        ToggleUnlockButton.OnInAppVerificationComplete -= OnVerificationComplete;
        unlocked = getCountOfAlreadyOwnedCars() != cars.Count ? 0 : 1;
        if (unlocked == 1)
            EnableButton();
        else
            DisableButton();

        onPurchaseBundleSuccess();
    }

    int getCountOfAlreadyOwnedCars()
    {
        // A car counts only if a CarInformations with its carID is in the scene and its carName
        // plus _locked_status pref is anything other than true. A missing pref defaults to true,
        // so it counts as locked. For example, prefs true, false and absent give 1.
        List<CarInformations> allCars = FindObjectsOfType<CarInformations>().ToList();

        int num = 0;
        foreach (string car in cars)
        {
            CarInformations foundCar = allCars.Find(x => x.carID.Equals(car));

            if (foundCar != null)
            {
                string key = foundCar.carName + "_locked_status";
                string carlockedStatus = PlayerPrefsWrapper.GetString(key, "true");
                if (carlockedStatus != "true")
                {
                    num++;
                }
            }
        }

        return num;
    }
}
