/*
 * Fetches the list of promoted games from the server saved as MoreGamesUrl and caches it locally.
 * GetGames downloads the JSON. Only when it differs from the copy under more_games_data does it
 * store the new text, parse it into MoreGames and fetch each icon in turn through GetImage, which
 * hands its result back through the currentIcon field. Each icon is written as a PNG named by its
 * English title in the persistent data folder, with its size saved beside it. The object destroys
 * itself when the work ends or the list request fails.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System.IO;


public class DownloadMoreGames : MonoBehaviour
{
	public class MoreGames{
		
		public List<Game> data = new List<Game>();
		public class Game
		{
			public int id;
			public string eng_title;
			public string eng_description;
			public string ar_title;
			public string ar_description;
			public string link;
			public string is_released;
			public Texture2D icon;
		}
		
	}

	private MoreGames reader;
	private Texture2D currentIcon;
	
	void Start()
	{
		// When another instance already exists, this one returns without starting a download, so
		// only a lone instance fetches and survives scene loads.
		DownloadMoreGames[] freeGames = FindObjectsOfType(typeof(DownloadMoreGames)) as DownloadMoreGames[];
		
		if (freeGames != null && freeGames.Length > 1)
		{
			return;
		}

		Application.runInBackground = true;
		StartCoroutine(GetGames());
		DontDestroyOnLoad (this.gameObject);
	}

	public IEnumerator GetGames()
	{
		
		string url = (string)PlayerPrefsWrapper.GetString("MoreGamesUrl");
		
		WWW www = RequestManager.Get(url + "/more_games/getmoregames");
		
		if(!Manager.Instance.Release)
			Debug.Log("URL : " + www.url);
		
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("error in get games \n" + www.error);
			
			Destroy(this.gameObject);
		}
		else
		{
			string data = EncryptedPlayerPrefs.GetString("more_games_data", string.Empty);

			if(data != www.text)
			{
				if (string.IsNullOrEmpty(www.error))
				{
					if(!Manager.Instance.Release)
						Debug.Log(www.text);
					
					EncryptedPlayerPrefs.SetString ("more_games_data", www.text);
					reader = JsonMapper.ToObject<MoreGames>(www.text);
				
					string appId = PlayerPrefsWrapper.GetString("ApplicationKey");
					
					for(int i = 0;i< reader.data.Count;i++)
					{
						// Waiting on the nested coroutine keeps downloads one at a time, so
						// currentIcon holds this game's icon when it is read next.
						yield return StartCoroutine (GetImage(reader.data[i].id.ToString()));
						
						Texture2D icon = currentIcon;
						reader.data[i].icon = icon;
						
						// A failed icon download leaves currentIcon null, so no file or size entry
						// is written for that game.
						if(icon != null)
						{
							byte [] bytes = icon.EncodeToPNG();
							
							string path = Application.persistentDataPath  + "/"+ reader.data[i].eng_title + ".png";
							
							if(File.Exists(path))
							{
								File.Delete(path);
							}
							
							File.WriteAllBytes(path, bytes);

							EncryptedPlayerPrefs.SetInt(reader.data[i].eng_title + "_w", icon.width);
							EncryptedPlayerPrefs.SetInt(reader.data[i].eng_title + "_h", icon.height);
						}
						
					}
				}
				else
				{
					if(!Manager.Instance.Release)
						Debug.Log("Error: " + www.error);
				}
			}
			EncryptedPlayerPrefs.Save ();
			Destroy(this.gameObject);
		}
	}
	
	public IEnumerator GetImage(string game_id)
	{
		// Cleared first so that a failed request or an exception yields null rather than the
		// previous game's icon.
		currentIcon = null;
		
		WWWForm form = new WWWForm();
		form.AddField("game_id", game_id);
		
		string url = (string)PlayerPrefsWrapper.GetString("MoreGamesUrl");
		
		WWW www = RequestManager.Get(url + "/more_games/getimage", form);

		if(!Manager.Instance.Release)
			Debug.Log("URL : " + www.url);
		
		yield return www;
		
		try{
			if (string.IsNullOrEmpty(www.error))
			{
				if(!Manager.Instance.Release)
					Debug.Log(www.text);
			
				currentIcon = www.texture;
			}
			else
			{
				if(!Manager.Instance.Release)
					Debug.Log("Error: " + www.error);
			}
		}catch(System.Exception ex)
		{
			if(!Manager.Instance.Release)
				Debug.Log(ex.Message);
			if(!Manager.Instance.Release)
				Debug.Log(ex.StackTrace);
		}
		
		
	}
}
