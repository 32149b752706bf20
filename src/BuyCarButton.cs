/*
 * Reads the car's saved lock status to decide whether this buy button stays visible, and checks
 * again each time ToggleUnlockButton raises its purchase-verification event. Clicking while the
 * car is still locked selects that car's node in the shared cars grid, turns the focus area on or
 * off, and then starts the purchase through ToggleUnlockButton.Instance. The grid and focus area
 * are static, so they are found once and shared by every buy button.
 */
using UnityEngine;
/// <summary>
/// Buy car button class
/// </summary>
public class BuyCarButton : MonoBehaviour 
{
	/// <summary>
	/// The Car object for this button
	/// </summary>
	public string Car;

	private int unlocked;
	
	static UIGridSelected grid;
	
	static DrawFocuseArea focusArea;
	
	private bool isLocked;
	
	// Use this for initialization
	void Start ()
	{
		// A stored value of 0, which is also the default when nothing is saved, counts as locked
		// and shows the button; any other value hides it.
		unlocked = (int)PlayerPrefsWrapper.GetInt(Car+"_locked_status", 0);
		if (unlocked == 0)
			ShowBuyButton();
		else
			HideBuyButton();
		// The handler is removed again in OnDestroy, so the static event keeps no reference to
		// destroyed buttons.
		ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;
	}
	
	void OnDestroy()
	{
		ToggleUnlockButton.OnInAppVerificationComplete -= OnVerificationComplete;	
	}

	public void ShowBuyButton()
	{
	}
	
	/// <summary>
	/// Hide the buy button
	/// </summary>
	public void HideBuyButton()
	{
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Called when the Buy button is clicked - opens the buy pop-up window
	/// </summary>
	void OnClick()
	{
		//in case the button didn't disappear with the static script
		if (unlocked == 0)
		{
			// The car is selected in the grid first, and then the purchase is started.
			selectCar(Car);
			ToggleUnlockButton.Instance.OnBuy();
		}
	}

	void OnVerificationComplete()
	{
		// Unlike Start, only a value of exactly 1 hides the button here; every other value shows
		// it.
		unlocked = (int)PlayerPrefsWrapper.GetInt(Car+"_locked_status", 0);
		if (unlocked == 1)
			HideBuyButton();
		else
			ShowBuyButton();
	}

	private void selectCar(string carId)
	{
		if(grid == null)
		{
			// The grid is taken from RewardsChecker.instance the first time any button needs it,
			// then reused.
			grid = RewardsChecker.instance.carsGrid;
		}

		CarInformations obj = getCarInfo(carId);
		if(obj == null)
			return;

		string lockKeyName = obj.carName + "_locked_status";
		isLocked = PlayerPrefsWrapper.GetString(lockKeyName, "true") == "true";

		if(obj != null)
		{
			string locked = PlayerPrefsWrapper.GetString(lockKeyName, "true");

			if(focusArea == null)
			{
				focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
			}

			// A missing key or the string "true" disables the focus; any other stored string
			// enables it.
			if(locked.Equals("true") && focusArea != null)
			{
				focusArea.DisableFocus();
			}
			else if(focusArea != null)
			{
				focusArea.EnableFocus();
			}

			if(obj.gameObject != grid.Selected)
			{
				grid.Selected = obj.gameObject;
			}
		}
	}

	/// <summary>
	/// getCarInfo relies on the static grid, which only selectCar fills in, so calls made before
	/// any click log an error and return null.
	/// </summary>
	public CarInformations getCarInfo(string carId)
	{
		if(grid == null)
		{
			Debug.LogError ("grid is null");
			return null;
		}
		
		if(grid.nodesParent == null)
		{
			Debug.LogError ("grid.nodesParent is null");
			return null;
		}
		
		// The sorted child list is built on demand when it is still empty.
		if (grid.SortedChilds.Count == 0)
		{
			grid.CalculatedSorted();
		}
		
		for (int i = 0; i < grid.SortedChilds.Count; i++)
		{
			if (grid.SortedChilds[i] == null) continue;

			GameObject obj = grid.SortedChilds[i].gameObject;
			
			CarInformations carInfo = obj.GetComponent<CarInformations>();
			// The car ids are compared without regard to case, and the first match wins.
			if (carInfo.carID.ToLower() == carId.ToLower())
			{
				return carInfo;
			}
		}
		return null;
	}
}
