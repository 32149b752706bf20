// Stand-in for NGUI 2.x NGUITools (the helpers the scripts call) and Localization (only named as a message argument type).
using UnityEngine;

public static class NGUITools
{
	// The first T on go or on one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Random integer from min to max, both included.
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public class Localization : MonoBehaviour { }
