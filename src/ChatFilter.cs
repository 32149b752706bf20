/*
 * Maintains a chat word-replacement table and applies it to text. Awake loads the table from an
 * encrypted cache file if one exists, then starts a coroutine that asks the server for a newer
 * list by timestamp. When the server marks its list new, the table, cache file and stored
 * timestamp are all replaced; on a network error the request repeats after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using LitJson;
using System.Collections.Generic;

public class Filter
{
	public bool is_new;
	public string update_time;
	public Dictionary<string, string> filter_list;
}

public class ChatFilter : MonoBehaviour 
{
	public static ChatFilter Instance;
	public Dictionary<string, string> filter = new Dictionary<string, string>();
	float repeat_interval = 5.0f;

	string filePath
	{
		get
		{
			return Application.persistentDataPath + "/filter_list.txt";
		}
	}

	#region Life Cycle

	void Awake()
	{
		Instance = this;
		
		if (File.Exists (filePath))
		{
			string encrypted_string = File.ReadAllText (filePath);
			string data_string = Encrypt.DecryptString (encrypted_string);
			Filter filter_from_local = JsonMapper.ToObject<Filter> (data_string);
			filter = new Dictionary<string, string> (filter_from_local.filter_list);
		}

		StartCoroutine (getWords ());
	}

	#endregion
	
	#region Handle Chat String

	public string ProcessText(string input)
	{
		// Null, empty or whitespace-only input yields an empty string rather than the original.
		if (string.IsNullOrEmpty (input) || input.Trim().Length == 0)
			return string.Empty;

		string[] strings = input.Split (' ');

		foreach (var item in strings)
		{
			string item_low = item.ToLower ();

			if (filter.ContainsKey (item_low)) 
			{
				// Matching is by lowercase form, but Replace substitutes every occurrence of the
				// word as typed, anywhere in the string.
				input = input.Replace (item, filter [item_low]);
			}
		}

		return input;
	}

	#endregion

	#region Filter List Handle

	IEnumerator getWords ()
	{
		WWWForm form = new WWWForm ();
		// Before any successful update the stored timestamp is absent and "0" is sent.
		form.AddField("time", PlayerPrefs.GetString("filter_list_timestamp", "0"));
		WWW www = RequestManager.Get (ConfigFile.REVIEW_SERVER_URL + "get_word_filter.jsp", form);

		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				Filter filter_from_server = JsonMapper.ToObject<Filter>(www.text);
				if(filter_from_server.is_new)
				{
					filter = new Dictionary<string, string>(filter_from_server.filter_list);
					
					string encrypted_new = Encrypt.EncryptString(www.text);
					File.WriteAllText(filePath, encrypted_new);
					
					PlayerPrefs.SetString("filter_list_timestamp", filter_from_server.update_time);
				}
			}
			catch(System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}
		else
		{
			Debug.LogError(www.error);

			yield return new WaitForSeconds(repeat_interval);

			StopCoroutine(getWords());
			StartCoroutine(getWords());
		}
	}

	#endregion
}
