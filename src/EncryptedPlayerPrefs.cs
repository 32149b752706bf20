/*
 * Keeps typed values in PlayerPrefs as Base64 of "type:value", with an MD5 hex checksum of the key
 * plus that Base64 text stored under key + "_checksum". Setters write both entries. Getters check
 * the checksum, decode the text and match the type prefix, and any failure returns the caller's
 * default. Save writes PlayerPrefs to disk.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose values are stored encoded (Base64 of the typed text) with a checksum key
/// beside them; a value whose checksum does not match reads as missing.
/// </summary>
public class EncryptedPlayerPrefs
{
	private static string Hash(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			// Each byte becomes two lowercase hex digits, so the result is always 32 characters.
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
				sb.Append(hash[i].ToString("x2"));
			return sb.ToString();
		}
	}

	private static string ValueKey(string key)
	{
		return key;
	}

	private static string CheckKey(string key)
	{
		return key + "_checksum";
	}

	private static void SetValue(string key, string type, string value)
	{
		// The type prefix keeps a value from being read as another type: SetInt("k", 5) stores
		// "i:5", so GetString("k") returns its default.
		string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(type + ":" + value));
		PlayerPrefs.SetString(ValueKey(key), encoded);
		// Hashing the key together with the text means a value and checksum copied to another key
		// fail the check.
		PlayerPrefs.SetString(CheckKey(key), Hash(key + encoded));
	}

	// The stored text for the key, or null when it is missing, altered or of another type.
	private static string GetValue(string key, string type)
	{
		string encoded = PlayerPrefs.GetString(ValueKey(key), string.Empty);
		if (string.IsNullOrEmpty(encoded))
			return null;
		if (PlayerPrefs.GetString(CheckKey(key), string.Empty) != Hash(key + encoded))
			return null;
		string text;
		try
		{
			text = Encoding.UTF8.GetString(Convert.FromBase64String(encoded));
		}
		catch (FormatException)
		{
			return null;
		}
		if (!text.StartsWith(type + ":"))
			return null;
		// SetString(key, "") stores "s:", which reads back as "" and not as the default.
		return text.Substring(type.Length + 1);
	}

	public static void SetString(string key, string value)
	{
		SetValue(key, "s", value ?? string.Empty);
	}

	public static string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public static string GetString(string key, string defaultValue)
	{
		string value = GetValue(key, "s");
		return value ?? defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		SetValue(key, "i", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public static int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public static int GetInt(string key, int defaultValue)
	{
		int result;
		string value = GetValue(key, "i");
		// Parsed with the invariant culture that SetInt wrote it with; text that is not an int
		// gives the default.
		if (value != null && int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
			return result;
		return defaultValue;
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
