using UnityEngine;

public class EnterEmailChecker : MonoBehaviour
{
	public string command;
	
	private GuiManager gui;
	public string poolName = "MainMenuView";
	
	private string playerEmail = string.Empty;
	
	public void OnClick()
	{
		// need to log in first
		if(!Social.localUser.authenticated && !ConfigFile.IOSUnderReview)
		{
			NetworkChecker.Instance.AskSignIn();
			return;
		}
		
		if(gui == null) gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
				
		playerEmail = PlayerPrefsWrapper.GetString("playerEmail", string.Empty);
		if(!RegexUtilities.IsValidEmail(playerEmail))
			CheckEmail();
		else
		{
			enabled = false;
			OnEmailEntered();
		}
	}
	
	public void CheckEmail()
	{
		if(gui == null) gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
#if UNITY_ANDROID
		GameObject view = GuiManager.ShowEnterEmailMessage(gameObject, playerEmail);
#else
		string defaultEmail = playerEmail;
		GameObject view = GuiManager.ShowEnterEmailMessage(gameObject, defaultEmail);
#endif
		GuiManager.PushGui(view, "Credit");
	}

	void OnOK(string Email)
	{
		playerEmail = Email;
		
		if(!RegexUtilities.IsValidEmail(Email))
			Invoke("CheckEmail", 1);
		else
		{
			PlayerPrefsWrapper.SetString("playerEmail", Email);
			OnEmailEntered();
		}
	}
	
	void OnEmailEntered()
	{
		if(command != string.Empty)
		{
			CameraRotate camRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			if(camRotate != null)
				camRotate.DisableGUI();
			
			GuiManager.SetGui(command, string.Empty);
			CameraRotate.instance.DisableRotating = 1000f;
		}
	}
	
	void OnCancel(string Email)
	{
	}
}
