/*
 * Plays the windscreen close animation forward to close the window or in reverse to open it. A
 * click is routed through the game session. On the owning client, the change is also sent to other
 * players by RPC. In a networked game, non-owners disable the collider so they cannot click it.
 */
using UnityEngine;

public class FreeWillyWindow : MonoBehaviour {
	public Animation windowAnim;
	bool isClosed = false;
	private GameSession session;
	private NetworkRigidbody rigid;
	NetworkRigidbody car = null;

	// Use this for initialization
	void Start ()
	{
		session = GameSession.instance;
		rigid = GetComponentInParent<NetworkRigidbody>();
		if(PhotonNetwork.connected && !rigid.IsMine)
		{
			collider.enabled = false;
		}
	}

	public void OpenWindow()
	{
		Debug.Log("Stop animation Windscreen_Close");
		// A reversed clip at time zero would end at once, so it is moved to its end first.
		if(windowAnim["Windscreen_Close"].time == 0)
			windowAnim["Windscreen_Close"].time = windowAnim["Windscreen_Close"].length;
		windowAnim["Windscreen_Close"].speed = -1;
		windowAnim.Play("Windscreen_Close");
		isClosed = false;
		if (rigid != null && PhotonNetwork.connected && rigid.photonView.isMine)
		{
			rigid.photonView.RPC("openWeelyWindow", PhotonTargets.Others);
		}
	}
	
	public void CloseWindow()
	{
		Debug.Log("Play animation Windscreen_Close");
		windowAnim["Windscreen_Close"].speed = 1;
		windowAnim.Play("Windscreen_Close");
		isClosed = true;
		if (rigid != null && PhotonNetwork.connected && rigid.photonView.isMine)
		{
			rigid.photonView.RPC("closeWeelyWindow", PhotonTargets.Others);
		}
	}
	
	void OnMouseDown(){
		if(car == null)
		{
			car = gameObject.GetComponentInParent<NetworkRigidbody>();
		}
		if(isClosed)
		{
			session.FreeWillyOpenWindow(car.sessionId);
		}
		else
		{
			session.FreeWillyCloseWindow(car.sessionId);
		}
	}
}
