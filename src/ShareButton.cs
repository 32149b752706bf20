/*
 * When this object receives OnClick, opens the native share sheet with the configured text and
 * url, then logs whatever result the plugin passes back to FinishedSharing.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;

public class ShareButton : MonoBehaviour
{
	public string text = "Hey ... Play dubai drift";
	public string url = "https://norvotor.example/store/invitation.php?userId=player-id&myGame=1&shareGame=2&product=car_id";
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnClick()
	{
		Debug.Log("Share button clicked ...");
		
		ShareSheet _shareSheet 	= new ShareSheet();
		_shareSheet.Text 			= text;
		_shareSheet.URL 			= url;
		
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
		
	}
	private void FinishedSharing (eShareResult _result)
	{
		Debug.Log("ShareButton -> FinishedSharing with result " + _result);
	}
}
