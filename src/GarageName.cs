/*
 * Shows the stored player name on a label, reached through a lazily cached scene-wide lookup.
 */
using UnityEngine;

public class GarageName : MonoBehaviour
{
	private static GarageName _instance;
	public UILabelDynamic garageName;

	public GarageName()
	{
	}

	public static GarageName instance
	{
		get
		{
			// Searches the scene only while the cache is empty, so later reads reuse the first
			// object found.
			if (_instance == null)
				_instance = FindObjectOfType<GarageName>();
			return _instance;
		}
	}

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (garageName == null)
			garageName = GetComponent<UILabelDynamic>();
		
		if (garageName != null)
			garageName.TextKey = PlayerPrefsWrapper.GetString("playerName", "<No Name>");
	}
}
