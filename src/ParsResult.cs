/// <summary>
/// Lookups over parsed result arrays.
/// </summary>
public class ParsResult
{
	/// <summary>
	/// Whether value is one of the items.
	/// </summary>
	public static bool Find<T>(T[] items, T value)
	{
		return items != null && System.Array.IndexOf(items, value) >= 0;
	}
}
