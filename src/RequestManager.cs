using UnityEngine;

/// <summary>
/// Starts the game's HTTP requests; the returned WWW is yielded on by the caller.
/// </summary>
public class RequestManager
{
	public static WWW Get(string url)
	{
		return new WWW(url);
	}

	/// <summary>
	/// With a form the request is a POST of its fields.
	/// </summary>
	public static WWW Get(string url, WWWForm form)
	{
		if (form == null)
			return new WWW(url);
		return new WWW(url, form);
	}
}
