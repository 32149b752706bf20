/*
 * When a level that is not locked is selected, stores its object name as the scene preference.
 * Start logs an error and disables the component.
 */
using UnityEngine;
public class telvabex_arenaSetter : MonoBehaviour
{
		// Use this for initialization
		void Start ()
		{
			Debug.LogError("prepare to delete. should i keep this ");
				enabled = false;
		}

		void OnSelectItem (GameObject level)
		{


				LevelInformation component = level.GetComponent<LevelInformation> ();
				// Locked levels are ignored, and the stored scene is left unchanged.
				if (component != null && !component.isLocked) {
						PlayerPrefsWrapper.SetString ("scene", component.name);
						Debug.Log("you select scene " + component.name);
				}
		}
}
