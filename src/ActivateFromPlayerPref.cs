/*
 * Shows or hides each configured GameObject tree depending on whether a stored preference string
 * equals its expected value. The check runs on Start and again on every OnEnable, and OnDisable
 * hides every target.
 */
using UnityEngine;

public class ActivateFromPlayerPref : MonoBehaviour
{
	public Activator[] activators;

	void Start()
	{
		DoActivate();
	}

	void DoActivate()
	{
		foreach (var item in activators)
		{
			string cur = PlayerPrefsWrapper.GetString(item.key);
			if(cur == item.val)
			{
				item.obj.SetActiveRecursively(true);
			}
			else
			{
				item.obj.SetActiveRecursively(false);
			}
		}
	}

	void OnEnable()
	{
		DoActivate();
	}

	void OnDisable()
	{
		foreach (var item in activators)
		{
			if(item != null && item.obj != null)
				item.obj.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// One key, expected value and target triple, serializable so it can be filled in from the
	/// Inspector.
	/// </summary>
	[System.Serializable]
	public class Activator
	{
		public string key;
		public string val;
		public GameObject obj;
	}
}
