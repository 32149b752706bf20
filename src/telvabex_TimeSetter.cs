/*
 * When a level is selected, stores that level object's name as TimeTrialDifficult. Start logs an
 * error and disables the component.
 */
using UnityEngine;
public class telvabex_TimeSetter : MonoBehaviour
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
				if (component != null ) {
						PlayerPrefsWrapper.SetString ("TimeTrialDifficult", component.name);
						Debug.Log("you select TimeTrialDifficult " + component.name);
				}
		}
}
