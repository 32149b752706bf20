using UnityEngine;

/// <summary>
/// "Watch a video, get a NOS" button. It is shown only while a video ad is ready, and checks again
/// whenever an ad has been watched (AdManager calls CheckForAds).
/// </summary>
public class LoadAd : MonoBehaviour
{
	// The button's visible parts; the object itself stays active so it can be checked again.
	public GameObject content;

	void OnEnable()
	{
		CheckForAds();
	}

	public void CheckForAds()
	{
		bool ready = AdManager.Instance != null && AdManager.isUnityAdsAvailable();
		if (content != null)
			content.SetActive(ready);
		if (collider != null)
			collider.enabled = ready;
	}

	void OnClick()
	{
		AdManager.ShowNosRewardAd();
	}
}
