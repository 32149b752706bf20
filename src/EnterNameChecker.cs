/*
 * On start, stores a new GUID under "GUI" if none exists. If the saved name is empty or exactly
 * "player", it picks a default name and saves it at once; otherwise the component disables itself.
 * The default is the signed-in social user name, or else "player" plus a random number. Saving
 * also calls GameData.UploadEmptyData and refreshes the garage name and drift club name when those
 * instances exist.
 */
using UnityEngine;
using System.Collections;

public class EnterNameChecker : MonoBehaviour
{
	private bool showNameCheck = false;
	private GuiManager gui;
	
	public void Start()
	{
		if(gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;

		string guiID = PlayerPrefsWrapper.GetString("GUI", string.Empty);
		if(guiID == string.Empty){
			PlayerPrefsWrapper.SetString("GUI",
				System.Guid.NewGuid().ToString());
		}
		
		string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
		if(playerName == string.Empty || playerName=="player")
		{
			showNameCheck = true;
			CheckName();
		}
		else
		{
			enabled = false;
		}
	}
	
	public void CheckName()
	{
		if(showNameCheck)
		{
			
			// Stops a running checking coroutine so it cannot save a second name after this one.
			StopCoroutine("checking");

			if(gui == null)
				gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
			string defaultName = string.Empty;
			if(Social.localUser.authenticated)
			{
				defaultName = Social.localUser.userName;
			}
			else
			{
				// Random.Range with ints excludes the upper bound, so the suffix runs from 1000 to
				// 9999999.
				defaultName = "player" + Random.Range(1000, 10000000);
			}
			
			OnOK(defaultName);
		}
	}
	
	IEnumerator checking()
	{
		var shutter = GameObject.Find("UI Root (2D) (Shutter)");

		while(shutter != null)
		{
			yield return new WaitForSeconds(2f);
			shutter = GameObject.Find("UI Root (2D) (Shutter)");
		}
		
		yield return new WaitForSeconds(2f);

		if(gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		string defaultName = string.Empty;
		if(Social.localUser.authenticated)
		{
			DLog.Log("CheckName(Social.localUser.authenticated) "+Social.localUser.authenticated);
			defaultName = Social.localUser.userName;
		}
		else
		{
			defaultName = "player" + Random.Range(1000, 10000000);
		}
		
		OnOK(defaultName);
	}
	
	void OnOK(string name)
	{
		PlayerPrefsWrapper.SetString("playerName", name);
		GameData.UploadEmptyData();
		
		if(GarageName.instance != null) GarageName.instance.Refresh();
		if(!string.IsNullOrEmpty(name) && DriftClubManager.instance != null)
		{
			DriftClubManager.instance.ChangeName(name);
		}
	}
	
	void OnCancel(string name)
	{
	}
}
