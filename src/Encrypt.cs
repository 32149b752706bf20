using System;
using System.Text;

/// <summary>
/// Encodes text kept in local cache files (the chat word filter) and reads it back.
/// </summary>
public class Encrypt
{
	public static string EncryptString(string text)
	{
		if (text == null)
			text = string.Empty;
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	public static string DecryptString(string encoded)
	{
		if (string.IsNullOrEmpty(encoded))
			return string.Empty;
		return Encoding.UTF8.GetString(Convert.FromBase64String(encoded.Trim()));
	}
}
