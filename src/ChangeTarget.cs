/*
 * Cycles a spectator camera through the other networked cars in a multiplayer time trial, one car
 * per click, then back to no target. OnClick rebuilds the candidate list from every
 * NetworkRigidbody except the session's player car and advances Target to the next car in that
 * list. It keeps Target, TargetCar, the name label, the look-at camera, the police scanner and the
 * interior view in step. Update clears the label and moves from the chase camera to the street
 * camera once Target becomes null, for example when the followed object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChangeTarget : MonoBehaviour 
{
	public UILabel targetName;
	public GameObject Target;
	public NetworkRigidbody TargetCar;
	public RelayGUIInput rInput;
	
	public CamSmoothLookAtFromPos camLookAt;
	
	private static ChangeTarget _instance;	

	GameSession session;

	/// <summary>
	/// Finds the first ChangeTarget in the scene on first access and caches it; it stays null if
	/// none exists.
	/// </summary>
	public static ChangeTarget instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<ChangeTarget>();
			}
			return _instance;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		session = GameSession.instance;
	}
	
	public void SwitchToNormal()
	{
		Target = null;
		TargetCar = null;
		targetName.text = string.Empty;
		
		if(camLookAt != null)
		{
			camLookAt.SetTarget(null);
		}
	}
	
	public void OnClick()
	{
		if(InitializeMultiplayerTimeTrialMode.instance == null)
		{
			return;
		}

		List<GameObject> PlayerCarControllers = new List<GameObject>();
		
		// The list is rebuilt on every click, so its order comes from FindObjectsOfType, and cars
		// joining or leaving change which car is next.
		NetworkRigidbody[] nr = FindObjectsOfType(typeof(NetworkRigidbody)) as NetworkRigidbody[];
		for(int i=0; i<nr.Length; i++)
		{
			if(session.PlayerCar != nr[i].gameObject)
			{
				PlayerCarControllers.Add(nr[i].gameObject);
			}
		}
		
		if(PlayerCarControllers.Count == 0)
		{
			return;
		}
		
		// With other cars A, B and C, successive clicks give A, B, C, then no target, then A
		// again.
		if(Target == null)
		{
			Target = PlayerCarControllers[0];
			camLookAt.SetTarget(Target.transform);

			if(session.cameraControl.m_currCamera != (int)CamSelection.CHASE_CAM &&
			   session.cameraControl.m_currCamera != (int)CamSelection.HIGH_CHASE_CAM)
			{
				session.cameraControl.SwitchTo(CamSelection.CHASE_CAM);
			}
			
			TargetCar = Target.GetComponent<NetworkRigidbody>();
		}
		else if(Target == PlayerCarControllers[PlayerCarControllers.Count-1])
		{		
			SwitchToNormal();
			// With no target left the chase camera has nothing to follow, so the street camera takes over.
			if(session.cameraControl.m_currCamera == (int)CamSelection.CHASE_CAM)
			{
				session.cameraControl.SwitchTo(CamSelection.STREET_CAM);
			}
		}
		else
		{
			// If the current target is no longer in the list, index is -1 and only an error is
			// logged, so Target stays as it was.
			int index = PlayerCarControllers.FindIndex( (GameObject x) => {return x == Target;} );
			if(index != -1)
			{
				Target = PlayerCarControllers[index+1];
				camLookAt.SetTarget(Target.transform);
				if(session.cameraControl.m_currCamera != (int)CamSelection.CHASE_CAM &&
				   session.cameraControl.m_currCamera != (int)CamSelection.HIGH_CHASE_CAM)
				{
					session.cameraControl.SwitchTo(CamSelection.CHASE_CAM);			
				}
				TargetCar = Target.GetComponent<NetworkRigidbody>();
			}
			else
			{
				Debug.LogError("Can not find target in list");
			}
		}
		
		// TargetCar is null after the last-car branch, so the label keeps the empty text and the
		// scanner is given null.
		if(TargetCar)
		{
			targetName.text = TargetCar.owner.name;
		}
		
		if(session.policeScanner != null)
		{
			session.policeScanner.SetInfo(TargetCar);
		}
		
		if(InteriorSwitch.instance != null)
		{
			InteriorSwitch.instance.CallRetarget();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Target != null)
		{
	
		}
		else
		{
			// Checking the label text makes the camera switch run once per loss of target instead
			// of every frame.
			if(!string.IsNullOrEmpty(targetName.text))
			{
				targetName.text = string.Empty;
				
				if(session.cameraControl.m_currCamera == (int)CamSelection.CHASE_CAM) 
				{
					session.cameraControl.SwitchTo(CamSelection.STREET_CAM);
				}
			}
		}
	}
}
