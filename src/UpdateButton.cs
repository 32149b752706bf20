/*
 * Clicking opens the address held in ConfigFile.GooglePlayUrl.
 */
using UnityEngine;

public class UpdateButton : MonoBehaviour
{
	void OnClick()
	{
		Application.OpenURL(ConfigFile.GooglePlayUrl);
	}
}
