/*
 * Sends the locally stored player name to the server. UpdateName creates a GameObject hosting a
 * NamePoster, whose coroutine posts the user ID, bundle and name, logs any error and then destroys
 * its own object.
 */
using UnityEngine;
using System.Collections;

public class NamePoster : MonoBehaviour {

	public static void UpdateName()
	{
		GameObject go = new GameObject("NamePoster");
		
		// Keeps the request object alive across scene loads until the coroutine destroys it.
		DontDestroyOnLoad(go);
		
		NamePoster np = go.AddComponent<NamePoster>();
		
		np.updateName();

	}

	void updateName()
	{
		StartCoroutine(_updateName());
	}
	
	IEnumerator _updateName()
	{
		string playerName = string.Empty;
		
		// If reading the preference fails, the name stays empty and the request is still sent.
		try{ playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty); }catch(System.Exception ex){ }
		
		
		
		WWWForm form = new WWWForm();
		form.AddField("userID", ConfigFile.UserId);
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		form.AddField("name", playerName);
		
		WWW w = RequestManager.Get(ConfigFile.SERVER_URL + "update_name.jsp", form);
		
		yield return w;
		
		if(string.IsNullOrEmpty(w.error))
		{
		}
		else
		{
			Debug.LogError(ConfigFile.SERVER_URL + "update_name.jsp " + w.error);
		}
		
		// Runs after both success and error, so each UpdateName call leaves no object behind.
		Destroy(this.gameObject);
		
	}
}
