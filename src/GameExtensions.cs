using UnityEngine;

/// <summary>
/// Extension forms of the game's helpers: a time as a clock label and the named child's component.
/// </summary>
public static class GameExtensions
{
	/// <summary>Same label as GameSessionUtil.toTimeString, e.g. 75 gives "01:15".</summary>
	public static string toTimeString(this float seconds)
	{
		return GameSessionUtil.toTimeString(seconds);
	}

	/// <summary>Same as utiles.findChildByName&lt;T&gt;(go, name).</summary>
	public static T findChildByName<T>(this GameObject go, string name) where T : Component
	{
		return utiles.findChildByName<T>(go, name);
	}
}
