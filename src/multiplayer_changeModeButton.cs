/*
 * Cycles through named modes; each mode may have a GameObject that is shown only while that mode
 * is selected. The chosen mode name is stored under the key in pref. OnEnable hides every mode
 * object, then restores the stored mode or falls back to the first one. lastSelected remembers the
 * active mode so that OnClick and SelectMode can hide its object before showing the next. Once
 * Photon is connected, the master client's choice is announced by sending function to forward.
 */
using System.Collections;
using UnityEngine;

public class multiplayer_changeModeButton : MonoBehaviour {
	[System.Serializable]
	public class Mode {
		public string name;
		public GameObject activate;
	}
	public Mode[] modes;

	public UILabel label;
	public string pref;
	public GameObject forward;
	public string function;

	/// <summary>
	/// OnEnable sets this only when the chosen mode has an object to activate; OnClick and
	/// SelectMode always set it.
	/// </summary>
	Mode lastSelected;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnEnable()
	{
		foreach(Mode m in modes)
		{
			if(m.activate)
			{
				m.activate.SetActiveRecursively(false);
			}
		}

		if(modes.Length > 0)
		{
			bool valid = false;
			// The default returned when nothing is stored matches a mode only if one has that same
			// name; otherwise modes[0] is used and saved.
			string mode = PlayerPrefsWrapper.GetString(pref, "modePref");
			string oldMode = mode;

			foreach(Mode m in modes)
			{
				if(m.name == oldMode)
				{
					valid = true;
					if(m.activate)
					{
						m.activate.SetActiveRecursively(true);
						lastSelected = m;
					}
					break;
				}
			}

			if(valid) label.text = mode;
			else
			{
				label.text = modes[0].name;
				if(modes[0].activate)
				{
					modes[0].activate.SetActiveRecursively(true);
					lastSelected = modes[0];
				}
				PlayerPrefsWrapper.SetString(pref, modes[0].name);
			}
		}

		StartCoroutine(init());
	}
	
	IEnumerator init()
	{
		while(!PhotonNetwork.connected)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		if(forward && PhotonNetwork.isMasterClient)
		{
			forward.SendMessage(function);
		}
	}

	void OnClick()
	{
		if(!PhotonNetwork.isMasterClient) return;

		// Compares the current label with the mode names to find the next mode, wrapping from the
		// last back to the first.
		for(int i=0; i<modes.Length; ++i)
		{
			if(modes[i].name == label.text)
			{
				int ix = i+1;
				if(ix >= modes.Length) ix = 0;

				if(lastSelected != null)
				{
					if(lastSelected.activate != null)
					{
						lastSelected.activate.SetActiveRecursively(false);
					}
				}

				label.text = modes[ix].name;
				if(modes[ix].activate)
				{
					modes[ix].activate.SetActiveRecursively(true);
				}
				lastSelected = modes[ix];

				PlayerPrefsWrapper.SetString(pref, modes[ix].name);
				break;
			}
		}

		if(forward)
		{
			forward.SendMessage(function);
		}
	}

	/// <summary>
	/// Selects a mode by name with no master-client check and no message to forward; an unknown
	/// name changes nothing.
	/// </summary>
	public void SelectMode(string name)
	{
		for(int i=0; i<modes.Length; ++i)
		{
			if(modes[i].name == name)
			{
				if(lastSelected != null)
				{
					if(lastSelected.activate != null)
					{
						lastSelected.activate.SetActiveRecursively(false);
					}
				}

				label.text = name;
				if(modes[i].activate)
				{
					modes[i].activate.SetActiveRecursively(true);
				}
				lastSelected = modes[i];

				PlayerPrefsWrapper.SetString(pref, modes[i].name);
				break;
			}
		}
	}
}
