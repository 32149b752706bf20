/*
 * Turns a click on a car window into a tiger event: the side's event name is appended to the
 * parent Tiger's Events list and also sent to other Photon clients through the car's photonView.
 * The first click also reports a hit to the game session.
 */
using UnityEngine;

public class MidnightWindow : MonoBehaviour { 
	public enum MidnightWindowSide { Left, Right }
	public MidnightWindowSide side;
	public Tiger tiger;
	
	private GameSession session;
	private bool tigerHit = false;
	
	private NetworkRigidbody car;
	
	// Use this for initialization
	void Start () { 
		session = GameSession.instance;
		if(tiger == null) {
			tiger = gameObject.GetComponentInParent<Tiger>();
		}		
	}
	
	void OnMouseDown() {
		// The car is looked up on the first click rather than in Start, and the lookup is retried
		// on later clicks while none is found.
		if(car == null) {
			car = gameObject.GetComponentInParent<NetworkRigidbody>();
		}
		
		if(side == MidnightWindowSide.Left) {
			tiger.Events.Add("left_window_clicked");
			if(car && car.photonView) 
				car.photonView.RPC("syncTigerEvent", PhotonTargets.Others, "left_window_clicked");			
		}
		else {
			tiger.Events.Add("right_window_clicked");
			if(car && car.photonView) 
				car.photonView.RPC("syncTigerEvent", PhotonTargets.Others, "right_window_clicked");			
		}
			
		
		// Only the first click on this window calls TigerHit; later clicks still record and sync
		// events.
		if(!tigerHit) {
			session.TigerHit();	
			tigerHit = true;
		}
	}
}
