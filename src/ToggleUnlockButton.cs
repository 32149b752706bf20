/*
 * Carries an in-app purchase from the buy button to the unlock. A Purchase call records a single
 * pending purchase (kind, product, callback) and asks the store. The store's success event saves
 * the receipt as unverified and starts InAppRecieptManager's server check. The manager then calls
 * OnRecieptsVerified, registered in Awake, which runs AfterVerification: it applies all receipts
 * to lock states, refetches server counts for consumable and club kinds, and raises the event.
 * Restores and the server product list reuse ApplyReciepts. Lock state lives in the profile as
 * "name_locked_status" = "true"/"false", with a missing key meaning locked. A new Purchase call
 * replaces the pending one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Prime31;

/// <summary>
/// The garage's buy/unlock control and the one way into the store. Every purchase (car, bundle,
/// arena, NOS, smoke, effect, helmet, club, club event) goes to the store; a purchase the store
/// reports paid is kept as an unverified receipt and sent to the server (InAppRecieptManager).
/// Only receipts the server answers verified (or gift) unlock anything, and only then is
/// OnInAppVerificationComplete raised. A failed or cancelled purchase changes nothing.
/// </summary>
public class ToggleUnlockButton : MonoBehaviour
{
	public delegate void InAppVerificationComplete();
	public static event InAppVerificationComplete OnInAppVerificationComplete;

	public delegate void PurchaseCallback();

	private enum PurchaseKind { None, Car, Bundle, Arena, Consumable, Helmet, Club, ClubEvent }

	private static ToggleUnlockButton _instance;
	public static ToggleUnlockButton Instance
	{
		get
		{
			// Looks for an existing component in the scene first and otherwise creates a
			// GameObject holding one, so callers always get an instance.
			if (_instance == null)
				_instance = FindObjectOfType(typeof(ToggleUnlockButton)) as ToggleUnlockButton;
			if (_instance == null)
			{
				GameObject go = new GameObject("ToggleUnlockButton");
				_instance = go.AddComponent<ToggleUnlockButton>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Whether the player owns the soccer arena; kept in the profile.
	/// </summary>
	public static bool SoccerArena
	{
		get { return PlayerPrefsWrapper.GetInt("SoccerArena_unlocked", 0) == 1; }
		set
		{
			PlayerPrefsWrapper.SetInt("SoccerArena_unlocked", value ? 1 : 0);
			PlayerPrefsWrapper.Save();
		}
	}

	// Shown while the selected car is locked (lock sign, buy button) or unlocked.
	public GameObject[] showIfLocked;
	public GameObject[] showIfUnlocked;

	private CarInformations _currentCar;
	public CarInformations currentCar
	{
		get { return _currentCar; }
	}

	// The purchase waiting for the store's answer, then for the server's verification.
	private PurchaseKind pendingKind = PurchaseKind.None;
	private string pendingProduct = string.Empty;
	private PurchaseCallback pendingCallback;
	private bool verifying;
	private bool restoring;

	void Awake()
	{
		// An instance set earlier, for example by the Instance getter, is kept; the delegates
		// below are registered either way.
		if (_instance == null || _instance == this)
			_instance = this;
		// The manager calls these back when a verification run or a product-list fetch ends;
		// OnRecieptsVerified acts only on runs this component started.
		InAppRecieptManager.setVerficationCompletedDelegate(OnRecieptsVerified);
		InAppRecieptManager.setListOfProductsCompletedDelegate(OnListOfProductsReceived);
	}

	void OnEnable()
	{
		// Store events are subscribed only while enabled and removed in OnDisable, so a disabled
		// or destroyed component receives none.
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
	}

	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	void Start()
	{
		// Receipts verified in an earlier session unlock what they paid for.
		ApplyReciepts();
	}

	#region selected car

	// Forwarded by the cars grid with the selected car.
	void OnSelectItem(GameObject selected)
	{
		// A selected object without CarInformations clears the current car, so a later OnBuy logs
		// an error and buys nothing.
		_currentCar = selected != null ? selected.GetComponent<CarInformations>() : null;
		if (_currentCar == null)
			return;
		ShowLock(IsLocked(_currentCar));
		if (WatchCarAds.Instance != null)
			WatchCarAds.Instance.OnSelectCarItem(_currentCar);
		if (ShareCar.Instance != null)
			ShareCar.Instance.OnSelectCarItem(_currentCar);
	}

	public void ShowLock(bool isLocked)
	{
		SetActive(showIfLocked, isLocked);
		SetActive(showIfUnlocked, !isLocked);
	}

	private static void SetActive(GameObject[] objects, bool active)
	{
		if (objects == null)
			return;
		foreach (GameObject go in objects)
		{
			if (go != null)
				go.SetActive(active);
		}
	}

	private static bool IsLocked(CarInformations car)
	{
		// A car with no saved status counts as locked, because the default "true" is used here, in
		// SetLocked and in ApplyReciepts alike.
		return PlayerPrefsWrapper.GetString(car.carName + "_locked_status", "true") == "true";
	}

	/// <summary>
	/// Unlocks the selected car without a purchase once the player has watched the video ads its
	/// product configuration asks for (the only free unlock).
	/// </summary>
	public void UnlockCar()
	{
		if (_currentCar == null || NetworkChecker.Instance == null || GameData.Current == null)
			return;
		ProductConfiguration config = NetworkChecker.Instance.GetProductConfigById(_currentCar.carID);
		int watched = 0;
		if (GameData.Current.ad_video_watched_cars != null)
			GameData.Current.ad_video_watched_cars.TryGetValue(_currentCar.carID, out watched);
		// Example: with maxAdCount 3, two watched videos refuse the unlock and three allow it. A
		// missing configuration or a maxAdCount of 0 also refuses, so such cars can only be
		// bought.
		if (config == null || config.maxAdCount <= 0 || watched < config.maxAdCount)
		{
			Debug.LogError("ToggleUnlockButton.UnlockCar : video ads for " + _currentCar.carID + " not complete");
			return;
		}
		PlayerPrefsWrapper.SetString(_currentCar.carName + "_locked_status", "false");
		PlayerPrefsWrapper.Save();
		ShowLock(false);
		// The event is raised without any server round trip, so listeners refresh just as they do
		// after a verified purchase.
		RaiseVerificationComplete();
	}

	#endregion

	#region purchases

	private static string CarProductId(string carId)
	{
		// For this bundle identifier, store product IDs carry a "DWS_" prefix: car "X" is sold as
		// "DWS_X". ApplyReciepts strips the prefix to get the car ID back.
		if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
			return "DWS_" + carId;
		return carId;
	}

	/// <summary>
	/// Buys the selected car; onSuccess runs once the server has verified the purchase.
	/// </summary>
	public void OnBuy(PurchaseCallback onSuccess = null)
	{
		if (_currentCar == null)
		{
			Debug.LogError("ToggleUnlockButton.OnBuy : no car selected");
			return;
		}
		// A car that is already unlocked is not bought again, and onSuccess is not called.
		if (!IsLocked(_currentCar))
			return;
		Purchase(PurchaseKind.Car, CarProductId(_currentCar.carID), onSuccess);
	}

	public void OnBundleBuy(string bundleId, PurchaseCallback onSuccess)
	{
		Purchase(PurchaseKind.Bundle, bundleId, onSuccess);
	}

	public void OnArenaBuy(string productId)
	{
		if (SoccerArena)
			return;
		Purchase(PurchaseKind.Arena, productId, null);
	}

	public void OnNosBuy()
	{
		Purchase(PurchaseKind.Consumable, InAppProducts.NosInApp, null);
	}

	public void OnSmokeBuy()
	{
		Purchase(PurchaseKind.Consumable, InAppProducts.SmokeInApp, null);
	}

	public void OnEffectBuy()
	{
		Purchase(PurchaseKind.Consumable, InAppProducts.EffectInApp, null);
	}

	public void OnHelmetBuy(string helmetId)
	{
		Purchase(PurchaseKind.Helmet, helmetId, null);
	}

	public void OnClubBuy()
	{
		Purchase(PurchaseKind.Club, InAppProducts.DriftClubInApp, null);
	}

	public void OnClubEventBuy(string eventProductId)
	{
		Purchase(PurchaseKind.ClubEvent, eventProductId, null);
	}

	private void Purchase(PurchaseKind kind, string productId, PurchaseCallback onSuccess)
	{
		if (string.IsNullOrEmpty(productId))
		{
			Debug.LogError("ToggleUnlockButton : no product to buy");
			return;
		}
		// The pending fields let AfterVerification know what was bought. The store's success event
		// does not compare its product against them.
		pendingKind = kind;
		pendingProduct = productId;
		pendingCallback = onSuccess;
		Debug.Log("ToggleUnlockButton : buying " + productId);
		GoogleIAB.purchaseProduct(productId);
	}

	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("ToggleUnlockButton : store paid " + purchase.productId);
		// The receipt is saved before the server is asked, so an interrupted check leaves it
		// stored as unverified rather than lost.
		KeepReciept(purchase);
		VerifyWithServer();
	}

	void purchaseFailedEvent(string error, int response)
	{
		Debug.Log("ToggleUnlockButton : purchase failed " + error + " (" + response + ")");
		// On failure or cancel, the pending purchase is dropped without unlocking anything or
		// calling the callback.
		ClearPending();
	}

	private void ClearPending()
	{
		pendingKind = PurchaseKind.None;
		pendingProduct = string.Empty;
		pendingCallback = null;
	}

	// The store's purchase, kept unverified until the server answers.
	private void KeepReciept(GooglePurchase purchase)
	{
		InAppRecieptManager manager = InAppRecieptManager.Instance;
		if (manager == null)
		{
			Debug.LogError("ToggleUnlockButton : no InAppRecieptManager, purchase of " + purchase.productId + " not verified");
			return;
		}
		Dictionary<string, string> storeReciept = new Dictionary<string, string>();
		// The server receives the store's original JSON and signature together as one JSON object,
		// stored in Reciept.
		storeReciept["data"] = purchase.originalJson;
		storeReciept["signature"] = purchase.signature;

		InAppReciepts reciepts = manager.GetPurchasedReciepts();
		// Each product ID has one receipt. Buying the same product again, such as a second NOS,
		// overwrites the earlier receipt and resets it to unverified.
		InAppRecieptV1 r = reciepts.Reciepts.Find(x => x.ProductID == purchase.productId);
		if (r == null)
		{
			r = new InAppRecieptV1();
			r.ProductID = purchase.productId;
			reciepts.Reciepts.Add(r);
		}
		r.Reciept = JsonMapper.ToJson(storeReciept);
		r.Status = (int)VerificationStatus.Unverified;
		r.Message = string.Empty;
		manager.SavePurchasedReciepts(reciepts);
	}

	private void VerifyWithServer()
	{
		if (InAppRecieptManager.Instance == null)
		{
			// Without a manager nothing can be verified, so the pending purchase and any restore
			// end here with no callback and no event.
			ClearPending();
			restoring = false;
			return;
		}
		// The flag ties the next verification callback to this run.
		verifying = true;
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.VerifyRecieptsToServer());
	}

	// InAppRecieptManager's verification finished (whatever the server said).
	void OnRecieptsVerified()
	{
		// Verification runs started elsewhere are ignored.
		if (!verifying)
			return;
		verifying = false;
		StartCoroutine(AfterVerification());
	}

	private IEnumerator AfterVerification()
	{
		InAppRecieptManager manager = InAppRecieptManager.Instance;
		// Unlocks are applied before the callback and the event, so listeners already see the new
		// lock states.
		bool changed = ApplyReciepts();

		bool pendingVerified = false;
		if (pendingKind != PurchaseKind.None && manager != null)
		{
			// The match ignores case: pending "DWS_X" matches a stored "dws_x".
			InAppRecieptV1 r = manager.GetPurchasedReciepts().Reciepts.Find(
				x => pendingProduct.Equals(x.ProductID, System.StringComparison.InvariantCultureIgnoreCase));
			// A receipt that is invalid, still unverified or missing counts as not verified. The
			// server's message is logged when there is one.
			pendingVerified = r != null && (r.Status == (int)VerificationStatus.Verified || r.Status == (int)VerificationStatus.Gift);
			if (!pendingVerified)
				Debug.LogError("ToggleUnlockButton : " + pendingProduct + " not verified" + (r != null ? " : " + r.Message : string.Empty));
		}

		// Cars, bundles, the arena and helmets are unlocked locally by ApplyReciepts. Consumables
		// and club purchases have no local unlock, so their state is refetched from the server
		// before the callback runs.
		bool serverCounts = pendingVerified && (pendingKind == PurchaseKind.Consumable || pendingKind == PurchaseKind.Club || pendingKind == PurchaseKind.ClubEvent);
		if (serverCounts && manager != null)
		{
			// Counts and club flags come from the server once it has the verified receipt.
			yield return manager.StartCoroutine(manager.GetConsumable());
		}

		// The callback is read before ClearPending erases it.
		PurchaseCallback callback = pendingVerified ? pendingCallback : null;
		bool wasRestoring = restoring;
		restoring = false;
		ClearPending();

		// The event fires for a verified purchase, or for a restore that changed a lock. A restore
		// that changed nothing stays silent.
		if (pendingVerified || (wasRestoring && changed))
		{
			if (callback != null)
				callback();
			RaiseVerificationComplete();
		}
	}

	private void RaiseVerificationComplete()
	{
		if (OnInAppVerificationComplete != null)
			OnInAppVerificationComplete();
	}

	#endregion

	#region restore and server list

	/// <summary>
	/// Asks the store for everything already bought and has the server verify it.
	/// </summary>
	public void RestoreInApps()
	{
		restoring = true;
		// The flag is set before the query because queryInventorySucceededEvent ignores answers
		// while it is false.
		GoogleIAB.queryInventory(AllProductIds());
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (!restoring)
			return;
		// An empty inventory ends the restore here, without verification or event.
		if (purchases == null || purchases.Count == 0)
		{
			Debug.Log("ToggleUnlockButton : nothing to restore");
			restoring = false;
			return;
		}
		// Every owned purchase overwrites its stored receipt as unverified, and a single
		// verification run then checks them all.
		foreach (GooglePurchase p in purchases)
			KeepReciept(p);
		VerifyWithServer();
	}

	private string[] AllProductIds()
	{
		List<string> ids = new List<string>();
		// Car IDs come only from CarInformations in the loaded scene, prefixed the same way as
		// purchases.
		CarInformations[] cars = FindObjectsOfType<CarInformations>();
		if (cars != null)
		{
			foreach (CarInformations car in cars)
				ids.Add(CarProductId(car.carID));
		}
		if (BundleManager.Instance != null)
		{
			foreach (BundleItem b in BundleManager.Instance.AllBundles)
				ids.Add(b.id);
		}
		ids.Add(InAppProducts.SoccerArenaInApp);
		ids.AddRange(InAppProducts._nonConsumablesHelmetsIdentifiers);
		ids.Add(InAppProducts.DriftClubInApp);
		ids.Add(InAppProducts.premiumEventInApp);
		ids.Add(InAppProducts.goldEventInApp);
		ids.Add(InAppProducts.platinumEventInApp);
		return ids.ToArray();
	}

	/// <summary>
	/// Fetches the player's products from the server (bought elsewhere, gifts, rewards) and
	/// unlocks the verified ones.
	/// </summary>
	public void GetCarsFromServer()
	{
		if (InAppRecieptManager.Instance == null)
			return;
		// The answer comes back through OnListOfProductsReceived.
		InAppRecieptManager.Instance.StartCoroutine(InAppRecieptManager.Instance.GetListOfCars());
	}

	void OnListOfProductsReceived()
	{
		if (ApplyReciepts())
			RaiseVerificationComplete();
	}

	#endregion

	#region unlocking

	/// <summary>
	/// Unlocks what the verified and gift receipts paid for and locks again the cars whose receipt
	/// the server found invalid. True when a lock state changed.
	/// </summary>
	private bool ApplyReciepts()
	{
		InAppRecieptManager manager = InAppRecieptManager.Instance;
		if (manager == null)
			return false;
		InAppReciepts reciepts = manager.GetPurchasedReciepts();
		if (reciepts == null || reciepts.Reciepts == null)
			return false;

		CarInformations[] cars = FindObjectsOfType<CarInformations>();
		bool changed = false;
		foreach (InAppRecieptV1 r in reciepts.Reciepts)
		{
			if (string.IsNullOrEmpty(r.ProductID))
				continue;
			// Any other status, such as unverified, leaves lock state untouched.
			bool owned = r.Status == (int)VerificationStatus.Verified || r.Status == (int)VerificationStatus.Gift;
			bool invalid = r.Status == (int)VerificationStatus.Invalid;
			if (!owned && !invalid)
				continue;

			// Example: "DWS_X" becomes "X"; IDs without the prefix pass through unchanged.
			string id = r.ProductID.StartsWith("DWS_") ? r.ProductID.Substring(4) : r.ProductID;

			if (id == InAppProducts.SoccerArenaInApp)
			{
				// The arena is only ever unlocked here; an invalid arena receipt does not lock it
				// again.
				if (owned && !SoccerArena)
				{
					SoccerArena = true;
					changed = true;
				}
				continue;
			}
			if (System.Array.IndexOf(InAppProducts._nonConsumablesHelmetsIdentifiers, id) >= 0)
			{
				// A helmet's lock key is built from its product ID, so an invalid receipt locks
				// the helmet again.
				changed |= SetLocked(id, !owned);
				continue;
			}
			BundleItem bundle = FindBundle(id);
			if (bundle != null)
			{
				// A bundle unlocks each car it lists, but an invalid bundle receipt locks nothing
				// again.
				if (owned && bundle.items != null)
				{
					foreach (string carId in bundle.items)
						changed |= SetCarLocked(cars, carId, false);
				}
				continue;
			}
			// Any other ID is treated as a car ID. An ID that matches no car in the scene changes
			// nothing.
			changed |= SetCarLocked(cars, id, !owned);
		}

		// Lock changes are saved together here; the SoccerArena setter saves on its own.
		if (changed)
			PlayerPrefsWrapper.Save();
		if (_currentCar != null)
			ShowLock(IsLocked(_currentCar));
		return changed;
	}

	private static BundleItem FindBundle(string id)
	{
		if (BundleManager.Instance == null)
			return null;
		// Bundle IDs must match exactly, including case, unlike car IDs in SetCarLocked.
		return BundleManager.Instance.AllBundles.Find(b => b.id == id);
	}

	private static bool SetCarLocked(CarInformations[] cars, string carId, bool locked)
	{
		if (cars == null)
			return false;
		bool changed = false;
		foreach (CarInformations car in cars)
		{
			// Every car in the scene carrying this ID is updated, with the ID compared
			// case-insensitively.
			if (car.carID != null && car.carID.Equals(carId, System.StringComparison.InvariantCultureIgnoreCase))
				changed |= SetLocked(car.carName, locked);
		}
		return changed;
	}

	private static bool SetLocked(string name, bool locked)
	{
		string key = name + "_locked_status";
		string value = locked ? "true" : "false";
		// The write happens only on a real change. Example: with no key saved and locked true, the
		// stored "true" already matches, so nothing is written and false is returned.
		if (PlayerPrefsWrapper.GetString(key, "true") == value)
			return false;
		PlayerPrefsWrapper.SetString(key, value);
		return true;
	}

	#endregion
}
