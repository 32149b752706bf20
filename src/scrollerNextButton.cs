using UnityEngine;

/// <summary>
/// Garage arrow that selects the next (step 1) or previous (step -1) car of the cars grid, going
/// round at the ends. It also tells whether the selected car is locked.
/// </summary>
public class scrollerNextButton : MonoBehaviour
{
	public UIGridSelected grid;
	public int step = 1;

	private UIGridSelected Grid
	{
		get
		{
			if (grid == null && RewardsChecker.instance != null)
				grid = RewardsChecker.instance.carsGrid;
			return grid;
		}
	}

	void OnClick()
	{
		UIGridSelected g = Grid;
		if (g == null)
			return;
		if (g.SortedChilds == null || g.SortedChilds.Count == 0)
			g.CalculatedSorted();
		int count = g.SortedChilds.Count;
		if (count == 0)
			return;
		int index = 0;
		if (g.Selected != null)
		{
			index = g.SortedChilds.FindIndex(t => t != null && t.gameObject == g.Selected);
			index = ((index < 0 ? 0 : index + step) % count + count) % count;
		}
		Transform next = g.SortedChilds[index];
		if (next != null)
			g.Selected = next.gameObject;
	}

	/// <summary>
	/// Whether the car selected in the grid is still locked.
	/// </summary>
	public bool IsSelectedCarLocked()
	{
		UIGridSelected g = Grid;
		if (g == null || g.Selected == null)
			return false;
		CarInformations car = g.Selected.GetComponent<CarInformations>();
		if (car == null)
			return false;
		return PlayerPrefsWrapper.GetString(car.carName + "_locked_status", "true") == "true";
	}
}
