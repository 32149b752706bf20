using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets up the garage's cars from the server's lists (NetworkChecker keeps them): cars in
/// "HideCars" are taken out of the garage, cars in "NewCars" (just released) get a delivery man
/// and the first of them is selected when the shutter opens.
/// </summary>
public class InstantiateCars : MonoBehaviour
{
	public const string DeliveryManName = "DeliveryMan";

	private static InstantiateCars _instance;
	public static InstantiateCars Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(InstantiateCars)) as InstantiateCars;
			return _instance;
		}
	}

	public UIGridSelected carsGrid;
	// Shown beside each new car until the player looks at it.
	public GameObject deliveryManPrefab;

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	private UIGridSelected Grid
	{
		get
		{
			if (carsGrid == null && RewardsChecker.instance != null)
				carsGrid = RewardsChecker.instance.carsGrid;
			return carsGrid;
		}
	}

	private static List<string> ReadList(string key)
	{
		List<string> ids = new List<string>();
		foreach (string s in EncryptedPlayerPrefs.GetString(key, string.Empty).Split(','))
		{
			string id = s.Trim();
			if (id.Length > 0)
				ids.Add(id);
		}
		return ids;
	}

	void Start()
	{
		List<string> hidden = ReadList("HideCars");
		List<string> newCars = ReadList("NewCars");
		CarInformations[] cars = FindObjectsOfType<CarInformations>();
		if (cars == null)
			return;
		bool removed = false;
		foreach (CarInformations car in cars)
		{
			if (hidden.Contains(car.carID))
			{
				car.transform.parent = null;
				car.gameObject.SetActive(false);
				removed = true;
			}
			else if (newCars.Contains(car.carID) && deliveryManPrefab != null && car.carInstance != null)
			{
				GameObject man = Instantiate(deliveryManPrefab) as GameObject;
				man.name = DeliveryManName;
				man.transform.parent = car.carInstance.transform;
				man.transform.localPosition = deliveryManPrefab.transform.localPosition;
			}
		}
		if (removed && Grid != null)
			Grid.CalculatedSorted();
	}

	/// <summary>
	/// Selects the first newly released car, if there is one.
	/// </summary>
	public void SelectNewCarAvailable()
	{
		List<string> newCars = ReadList("NewCars");
		UIGridSelected g = Grid;
		if (newCars.Count == 0 || g == null)
			return;
		CarInformations[] cars = FindObjectsOfType<CarInformations>();
		if (cars == null)
			return;
		foreach (string id in newCars)
		{
			foreach (CarInformations car in cars)
			{
				if (car.carID == id)
				{
					g.ForceSelected(car.gameObject);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Takes the delivery man away from a car.
	/// </summary>
	public void RemoveDeliveryMan(GameObject carInstance)
	{
		if (carInstance == null)
			return;
		GameObject man = utiles.findChildByName(carInstance, DeliveryManName, false);
		if (man != null)
			Destroy(man);
	}
}
