using UnityEngine;

/// <summary>
/// Debug log that stays quiet in release builds (Manager.Release).
/// </summary>
public class DLog
{
	public static void Log(object message)
	{
		if (Manager.Instance != null && Manager.Instance.Release)
			return;
		Debug.Log(message);
	}
}
