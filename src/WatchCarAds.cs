/*
 * Shows or hides the watch-ads button for the selected car. The button is hidden for unlocked
 * cars, when no video ad is available, or when the product config sets maxShareCount. Otherwise it
 * shows the watched count against maxAdCount. Clicking plays the car's ad playlist.
 */
using UnityEngine;

public class WatchCarAds : MonoBehaviour 
{
	public static WatchCarAds _instance = null;
	/// <summary>
	/// Falls back to a scene search when Awake has not yet set the instance.
	/// </summary>
	public static WatchCarAds Instance { get { 
			if (_instance == null) {
				_instance = FindObjectOfType<WatchCarAds>();
			}
			return WatchCarAds._instance; } 
		set { WatchCarAds._instance = value; }
	}
	
	public GameObject button = null;
	public UILabel buttonLabel = null;
	public UILabel descriptionLabel = null;
	public UILabel adsNotLabel = null;
	public progressBarGUI progressBar = null;
	public Vector3 positionOffset = Vector3.zero;

	private CarInformations currentCar = null;
	private ToggleUnlockButton toggleUnlock = null;

	private Vector3 buyButtonInitialPos = Vector3.zero;

	void Awake()
	{
		Instance = this;
		toggleUnlock = FindObjectOfType<ToggleUnlockButton>();
		
		// The button parent's starting position is stored so that OnSelectCarItem can restore it
		// before SetState moves it to positionOffset.
		buyButtonInitialPos = button.transform.parent.localPosition;
	}
	
	public void OnSelectCarItem(CarInformations currCar)
	{
		if(currCar==null)
			return;

		if(NetworkChecker.Instance == null)
			return;

		ProductConfiguration productConfiguration =NetworkChecker.Instance.GetProductConfigById(currCar.carID);
			if(productConfiguration!=null && productConfiguration.maxShareCount >0){
				 SetState(false);
				return;
		}
			
		if(toggleUnlock == null)
		{
			toggleUnlock = FindObjectOfType<ToggleUnlockButton>();
			buyButtonInitialPos = button.transform.parent.localPosition;
		}
		
		button.transform.parent.localPosition = buyButtonInitialPos;
		
		if(currCar == null)
			return;
		
		if(currCar.unlocked)
		{
			button.SetActive(false);
			return;
		}
		if( ! AdManager.isVideoAdAvailable() )
		{
			SetState(false);
			return;
		}
		else
		{
			currentCar = currCar;
			
			int viewCount = 0;
			if (	GameData.Current.ad_video_watched_cars.ContainsKey(currentCar.carID))
			{
					viewCount = GameData.Current.ad_video_watched_cars[currentCar.carID];
			}
			
			// With two views and maxAdCount 5, the label reads "2/5" and progress becomes 40. At
			// five views, or with no config, the button is hidden.
			if(productConfiguration != null && viewCount < productConfiguration.maxAdCount)
			{
				buttonLabel.text = viewCount + "/" + productConfiguration.maxAdCount;
				progressBar.progress = (int)(((float)viewCount / (float)(productConfiguration.maxAdCount)) * 100);
				SetState(true);
			}
			else
			{
				button.SetActive(false);
			}
		}
	}

	void onWatchClick()
	{
		if(currentCar != null)
		{
			InstantiateCars.Instance.RemoveDeliveryMan(currentCar.carInstance);
			AdManager.ShowAdPlaylist(currentCar.carID);
		}
	}

	void SetState(bool enable)
	{		
		button.SetActive(enable);
		
		// Returns after hiding the button, so the lines below only run when enabling.
		if(!enable) return;
		
		button.transform.parent.localPosition = positionOffset;
		
		button.collider.enabled = enable;
		adsNotLabel.gameObject.SetActive(!enable);
		descriptionLabel.gameObject.SetActive(enable);
		
		if(enable)
		{
			utiles.findChildByName<UITextureDynamic>(button, "icon", false).File = "restore";
		}
		else
		{
			utiles.findChildByName<UITextureDynamic>(button, "icon", false).File = "buycar_d";
		}
	}
	
	/// <summary>
	/// Checks for ads for the current car.
	/// </summary>
	public void CheckForAds()
	{
		if(toggleUnlock == null)
		{
			toggleUnlock = FindObjectOfType<ToggleUnlockButton>();
		}
		
		if(toggleUnlock != null && toggleUnlock.currentCar != null)
		{
			OnSelectCarItem(toggleUnlock.currentCar);
		}
		else
		{
			SetState(false);
		}
	}
}
