using UnityEngine;

/// <summary>
/// Button that opens the monthly reward cars page (ProfileCarsGui).
/// </summary>
public class LoadMonthlyCars : MonoBehaviour
{
	void OnClick()
	{
		// One page at a time.
		if (GameObject.Find("ProfileCarsGui"))
			return;

		GuiManager.PushGui("ProfileCarsGui", "ProfilePage");
	}
}
