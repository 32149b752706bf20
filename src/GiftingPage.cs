using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The gifting page: the cars the player owns (a GiftCarButton tile made from carTile for each,
/// this page is their handler), the car picked to give, and the sent and received gifts
/// (GiftRequestIcon rows). Gifts go through the inbox socket; the friend rows (InboxItem) send the
/// picked car. The garage holds it hidden and its gifts button shows it.
/// </summary>
public class GiftingPage : MonoBehaviour
{
	public static GiftingPage Instance;
	public static bool Visible = false;

	public BetterList giftsList;
	public Transform carsGrid;
	public GiftCarButton carTile;
	/// <summary>The garage's cars grid, where the tiles and the gift rows find their cars.</summary>
	public UIGridSelected garageCars;
	public string selectedCarId = string.Empty;

	List<GiftRequest> shownGifts = new List<GiftRequest>();

	/// <summary>How many of each car the player owns, as the inbox server counts them.</summary>
	public List<InventoryItem> MyItems
	{
		get { return InboxManager.instance != null ? InboxManager.instance.items : new List<InventoryItem>(); }
	}

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	void OnEnable()
	{
		Visible = true;
		InboxManager.OnReceiveGifts += Refresh;
		GetGiftingCars();
		Refresh();
	}

	void OnDisable()
	{
		Visible = false;
		InboxManager.OnReceiveGifts -= Refresh;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>Asks the server again for the gifts and the owned cars.</summary>
	public void GetGiftingCars()
	{
		if (InboxManager.instance != null)
			InboxManager.instance.RequestGifts();
	}

	public void SendGift(GiftRequest request)
	{
		if (PlayerConfig.giftBan)
		{
			GuiManager.ShowGiftBan();
			return;
		}
		if (string.IsNullOrEmpty(request.productID))
		{
			Debug.LogWarning("GiftingPage : no car picked to give");
			return;
		}
		if (InboxManager.instance != null)
			InboxManager.instance.SendGift(request);
	}

	/// <summary>Answers a received gift with IMResponseButton.ACCEPT or DELETE.</summary>
	public void ClaimGift(long id, int response)
	{
		if (InboxManager.instance != null)
			InboxManager.instance.ClaimGift(id, response);
	}

	/// <summary>True while a gift sent to this friend waits for an answer.</summary>
	public bool IsGiftPending(string friendID)
	{
		if (InboxManager.instance == null)
			return false;
		return InboxManager.instance.gifts.Any(g => !g.isReceived && g.to == friendID && g.status == (int)GiftStatus.STATUS_PENDING);
	}

	void Refresh()
	{
		if (carsGrid != null)
		{
			foreach (InventoryItem item in MyItems)
				if (carsGrid.Find(item.produdctID) == null)
					AddCarTile(item.produdctID);
			foreach (GiftCarButton car in carsGrid.GetComponentsInChildren<GiftCarButton>(true))
				car.Setup();
		}
		shownGifts = InboxManager.instance != null ? InboxManager.instance.gifts.OrderByDescending(g => g.timeInLong).ToList() : new List<GiftRequest>();
		if (giftsList != null)
			giftsList.DoFilling(shownGifts.Count);
	}

	void AddCarTile(string carId)
	{
		GameObject tile = (GameObject)Instantiate(carTile.gameObject);
		tile.name = carId;
		tile.transform.parent = carsGrid;
		GiftCarButton car = tile.GetComponent<GiftCarButton>();
		car.CarId = carId;
		car.grid = garageCars;
		tile.SetActive(true);
	}

	void UpdateItems(int index)
	{
		GiftRequestIcon[] rows = giftsList.GetComponentsInChildren<GiftRequestIcon>();
		for (int i = 0; i < rows.Length; i++)
		{
			int row = i + index - 1;
			rows[i].carIcon.grid = garageCars;
			rows[i].Setup(row >= 0 && row < shownGifts.Count ? shownGifts[row] : null, row);
		}
	}

	/// <summary>A car tile was picked (GiftCarButton sends this when it has a handler).</summary>
	void OnClick(GiftCarButton car)
	{
		selectedCarId = car.CarId;
		car.OnClick(car.CarId);
	}

	void OnSelect(GiftCarButton car)
	{
		selectedCarId = car.CarId;
	}
}
