using UnityEngine;

public class BuyArena : MonoBehaviour {
	
	public delegate void _OnBuyArenaCallback();
	public static _OnBuyArenaCallback OnBuyArenaCallback;
	
	public GameObject locked;													// object to handle locked presentation
	public GameObject unlocked;													// object to handle unlocked presentation
	public bool instantLoad = false;											// automatically load the arena after in app succeeded

	void Start()
	{
		UpdateGUI();
	}
	
	void OnEnable()
	{
		UpdateGUI();
	}
	
	void OnDisable()
	{
		
	}
	
	// update gui presentation
	void UpdateGUI () 
	{
		// Locked and unlocked views are always opposite states of the same flag; either may be
		// left unassigned.
		if( locked ) locked.SetActive(!ToggleUnlockButton.SoccerArena); 
		if( unlocked ) unlocked.SetActive(ToggleUnlockButton.SoccerArena); 
	}

	// called when press a buy button
	public void OnBuy()
	{
		// Already owned: no purchase is started and the info panel stays open.
		if(ToggleUnlockButton.SoccerArena) return;

		// Subscribed only for this purchase; the handler removes itself on success, so a failed or
		// cancelled purchase leaves it attached until a later success.
		ToggleUnlockButton.OnInAppVerificationComplete += OnBuyArenaSucceed;
		ToggleUnlockButton.Instance.OnArenaBuy(InAppProducts.SoccerArenaInApp);
		this.gameObject.SendMessageUpwards("CloseInfo");

	}
	
	// called when succeed the buy transaction
	private void OnBuyArenaSucceed()
	{
		Debug.Log("OnBuyArenaSucceed");
		ToggleUnlockButton.OnInAppVerificationComplete -= OnBuyArenaSucceed;
		UpdateGUI();		
		
		// loading
		if(instantLoad)
		{
			PhotonTrackButton track = this.gameObject.GetComponent<PhotonTrackButton>();
			if( track )
			{			
				// Reuses the track button's own click handler so the freshly unlocked arena loads
				// as if the player had tapped it.
				track.SendMessage("OnClick");
			}
		}
						
		// Static hook fired after every successful purchase, whether or not instantLoad is set.
		if(OnBuyArenaCallback != null) OnBuyArenaCallback();
	}
}
