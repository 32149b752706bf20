/*
 * Runs a free-camera "director" mode. Open takes over the scene camera, adds a Rigidbody and
 * SphereCollider to it, restores saved look-at and follow choices, and starts paused; Close undoes
 * all of this. Button handlers, keyboard polling in Update and touch input in updateFingersInput
 * only write moveVector, rotateVector and the zoom fields. FixedUpdate uses real elapsed time so
 * the camera still moves while Time.timeScale is 0, and Update calls it directly in that case.
 * updateMovement moves the helper transform SelfieStickObject with collision checks, and the
 * camera then chases that helper. The static instance and IsVisible are shared with other scripts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Director : MonoBehaviour 
{
	public float movementSpeed = 10f;
	public float rotationSpeed = 10f;
	/// <summary>
	/// Multiplies the change in distance between two fingers to give the forward zoom amount in
	/// updateFingersInput.
	/// </summary>
	public float pinchSpeed = 1f;
	
	/// <summary>
	/// Set true in Open and false in Close; OnDestroy uses it to decide whether Close still has to
	/// run.
	/// </summary>
	public static bool IsVisible = false;
	/// <summary>
	/// Assigned in Awake, so the last Director to wake is the one that other code reaches.
	/// </summary>
	public static Director instance;
	
	public GameObject targetButton;
	public GameObject gestureButton;
	public GameObject lookatButton;
	public GameObject followButton;
	public GameObject linkButton;
	
	public GameObject stepButton;
	public GameObject backStepButton;
	/// <summary>
	/// The play/pause button's child sprite named "icon" is switched between "pause_icon" and
	/// "play_icon" to match shouldPlay.
	/// </summary>
	public GameObject playpauseButton;
	public GameObject pauseButton;
	
	public GameObject effectsPanel;
	/// <summary>
	/// Indexed 0, 1 and 2 by FocusClicked, BlurClicked and DOFClicked, so it needs at least three
	/// entries, each with "icon" and "icon_d" children.
	/// </summary>
	public GameObject[] defaultEffects;
	
	public GameObject DOFsliderObject;
	public UISlider DOFslider;
	
	public GameObject moveLeftButton;
	public GameObject moveRightButton;
	public GameObject moveUpButton;
	public GameObject moveDownButton;
	
	public GameObject rotateLeftButton;
	public GameObject rotateRightButton;
	public GameObject rotateUpButton;
	public GameObject rotateDownButton;
	
	public GameObject zoomInButton;
	public GameObject zoomOutButton;
	
	/// <summary>
	/// Found in Open as the InteriorSwitch parent of the session's main camera; this is the object
	/// that receives the rigidbody and collider.
	/// </summary>
	public Transform targetCam;
	/// <summary>
	/// Point the camera aims at; when null, getLookAtPos falls back to the target's own position.
	/// </summary>
	public Transform targetHelmet;
	public UILabel targetName;
	public bool controlPosition = false;
	public bool controlRotation = false;
	public PhysicMaterial mater;
	/// <summary>
	/// Created in Open and destroyed in Close, so they exist only while the director is open.
	/// </summary>
	Rigidbody rig;
	SphereCollider sp;
	
	public UITextureDynamic toggleGestureIcon;
	public GameObject pinchTip;
	public GameObject rotateTip;
	public GameObject panTip;
	
	/// <summary>
	/// Mirror the "PinchTip", "RotateTip" and "PanTip" preferences: 0 means the tip may still show,
	/// and 1 means the gesture has been done once and the tip stays hidden.
	/// </summary>
	int pinchDone = 0 ;
	int rotateDone = 0 ;
	int panDone = 0 ;
	
	
	public GameObject mobileTips;
	public GameObject pcTips;
	
	/// <summary>
	/// Holds _zoomIn minus _zoomOut from keys or the wheel; updateMovement adds it to moveVector.z
	/// on each step.
	/// </summary>
	float keyboardZoom = 0f;
	
	bool snapShotMode = false;
	/// <summary>
	/// The shouldLookAt setter skips its icon update while snapshot mode is on, so leaving snapshot
	/// mode resyncs the look-at button icons here.
	/// </summary>
	public bool SnapShotMode
	{
		get {return snapShotMode;}
		set
		{
			snapShotMode = value ;
			if ( ! snapShotMode )
			{
				if (_shouldLookAt)
				{
			
					utiles.enableChildrenByName(lookatButton.transform,true,"icon_d");
					utiles.enableChildrenByName(lookatButton.transform,false,"icon");
				}
				else
				{
					utiles.enableChildrenByName(lookatButton.transform,false,"icon_d");
					utiles.enableChildrenByName(lookatButton.transform,true,"icon");
					
				}
			}
		}
	}
	
	bool autoRotateCamera = false;
	Vector3 autoRotateCameraPos;
	float autoRotateDistance = 1f;
	
	/// <summary>
	/// Turning this on sets a slow yaw input of 0.1 and forces look-at. It records the camera
	/// position and its distance to Target, and updateMovement then keeps the orbit point at that
	/// radius. It needs Target and targetCam to be set.
	/// </summary>
	public bool AutoRotateCamera
	{
		get {return autoRotateCamera;}
		set
		{
			autoRotateCamera = value ;
			
			rotateVector.x = autoRotateCamera ? 0.1f : 0;
			
			if (autoRotateCamera)
			{
				shouldLookAt = true ;
				autoRotateCameraPos = targetCam.position;
				autoRotateDistance = (Target.transform.position - targetCam.position).magnitude;
			}
		}
	}
	
	
	float followHeight = 0;
	bool _shouldFollow = false;
	/// <summary>
	/// Following parents the helper to Target, so the helper rides along with the car. The world
	/// position is saved and reassigned around the reparent so the helper does not jump. Turning
	/// follow off detaches the helper again.
	/// </summary>
	public bool shouldFollow
	{
		get {return _shouldFollow;}
		set
		{
			_shouldFollow = value;
			if (_shouldFollow)
			{
				Vector3 pos = SelfieStickObject.position;
				SelfieStickObject.parent = Target.transform ;
				SelfieStickObject.position =  pos;
				followHeight = SelfieStickObject.position.y - Target.transform.position.y;
				utiles.enableChildrenByName(followButton.transform,true,"icon_d");
				utiles.enableChildrenByName(followButton.transform,false,"icon");
			}
			else
			{
				SelfieStickObject.parent = null ;
				utiles.enableChildrenByName(followButton.transform,false,"icon_d");
				utiles.enableChildrenByName(followButton.transform,true,"icon");
			}
		}
	}
	
	bool _shouldLookAt = false;
	/// <summary>
	/// Only the button icons react to this setter; the actual aiming happens in updateMovement.
	/// </summary>
	public bool shouldLookAt
	{
		get {return _shouldLookAt;}
		
		set
		{
			_shouldLookAt = value;
			if (_shouldLookAt)
			{
				if ( snapShotMode )
				{
					
				}
				else
				{
					utiles.enableChildrenByName(lookatButton.transform,true,"icon_d");
					utiles.enableChildrenByName(lookatButton.transform,false,"icon");
				}
			}
			else
			{
				if ( snapShotMode )
				{
					
				}
				else
				{
					utiles.enableChildrenByName(lookatButton.transform,false,"icon_d");
					utiles.enableChildrenByName(lookatButton.transform,true,"icon");
				}
			}			
		}
	}
	
	
	bool _shouldPlay = true;
	/// <summary>
	/// Setting this also drives visibility: playing hides every director control, and pausing shows
	/// them.
	/// </summary>
	public bool shouldPlay
	{
		get {return _shouldPlay;}
		
		set
		{
			_shouldPlay = value;
			if (_shouldPlay)
			{
				utiles.findChildByName<UISlicedSprite>(playpauseButton,"icon",true).spriteName = "pause_icon" ;
				HideAllControls();
			}
			else
			{
				utiles.findChildByName<UISlicedSprite>(playpauseButton,"icon",true).spriteName = "play_icon";
				ShowAllControls();
			}
		}
	}
	
	/// <summary>
	/// Seconds of real time left to run after a single step; a value of 0 or below means no step is
	/// pending. FixedUpdate counts it down and freezes time again once it drops below zero.
	/// </summary>
	float pauseFor = -1f;
	
	bool quiting = false;
	/// <summary>
	/// Skipped while the application is quitting. Otherwise it closes an open director and resets
	/// the director time scale.
	/// </summary>
	void OnDestroy()
	{
		if (quiting)
			return ;
		
		
		if (IsVisible)
			Close();
		
		Settings.DirectorTimeScale = 1;	
		snapShotMode = false ;
		UnregisterInput();
	}
	
	void OnApplicationQuit()
	{
		quiting = true;
	}
	
	float lastRealtime = 0;
	/// <summary>
	/// Uses realtimeSinceStartup so the value keeps advancing while Time.timeScale is 0. Each call
	/// consumes the interval: with a last time of 10.00 and a current time of 10.02 it returns
	/// 0.02, and an immediate second call returns about 0.
	/// </summary>
	float getRealDeltaTime()
	{	
		float retVal  = Time.realtimeSinceStartup - lastRealtime ;
		lastRealtime = Time.realtimeSinceStartup ;
		return retVal;
	}
	
	int mask;
	void Awake()
	{
		instance = this ;
		GameObject temp = GameObject.Find("MainCamera");
		// Needs a scene object named "MainCamera" that carries a DepthOfFieldScatter; DOFChange
		// writes to it.
		dof = temp.GetComponent<DepthOfFieldScatter>();

		// Bit mask of the wall, ground and Buildings layers, used by every raycast in this class.
		mask = (1 << LayerMask.NameToLayer("wall")) | (1 << LayerMask.NameToLayer("ground")) | (1 << LayerMask.NameToLayer("Buildings")) ;
		
		lastRealtime = Time.realtimeSinceStartup;
		RegisterInput();
		useKeyboard = false ;
	}
	
	/// <summary>
	/// Runs the game at normal speed and sets pauseFor to 0.01, so FixedUpdate freezes time again
	/// after about 0.01 seconds of real time. The icon is updated without showing or hiding any
	/// controls.
	/// </summary>
	void PlayStep()
	{
		
		Debug.Log("PlayStep Clicked");
		Time.timeScale = 1;	
		Settings.DirectorTimeScale = 1;	
		pauseFor = 0.01f;
		if (shouldPlay)
		{
			utiles.findChildByName<UISlicedSprite>(playpauseButton,"icon",true).spriteName = "pause_icon" ;
		}
		else
		{
			utiles.findChildByName<UISlicedSprite>(playpauseButton,"icon",true).spriteName = "play_icon" ;
		}

	}
	
		
	/// <summary>
	/// Works only in a full replay; it seeks 0.025 seconds back from the session's current time.
	/// </summary>
	void PlayBackStep()
	{
		if (! GameManager.IsFullReplay)
			return ;
		GameManager.Seek(session.CurrentTime - 0.025f) ;	
	}
	
	void BackPlay()
	{
		session.speed = -1f;
	}
	void ForwardPlay()
	{
		session.speed = 1f;
	}
	
	bool focusToggled = false;
	/// <summary>
	/// Toggles effect filter 3 and swaps the icons on defaultEffects[0]. Blur uses filter 8 with
	/// entry 1, and DOF uses filter 9 with entry 2.
	/// </summary>
	void FocusClicked()
	{
		focusToggled = ! focusToggled;
		EffectsManager.instance.ToggleFilter(3,focusToggled);
		utiles.findChildByName(defaultEffects[0],"icon_d",false).SetActive(focusToggled);
		utiles.findChildByName(defaultEffects[0],"icon",false).SetActive(!focusToggled);
	}
	
	bool blurToggled = false;
	void BlurClicked()
	{
		blurToggled = ! blurToggled;
		EffectsManager.instance.ToggleFilter(8,blurToggled);
		utiles.findChildByName(defaultEffects[1],"icon_d",false).SetActive(blurToggled);
		utiles.findChildByName(defaultEffects[1],"icon",false).SetActive(!blurToggled);
	}
	
	
	
	bool DOFToggled = false;
	
	public DepthOfFieldScatter dof;
	
	float Dofvalue;
	
	public UILabel dofValueLabel;
	void DOFClicked()
	{
		DOFToggled = ! DOFToggled;
		EffectsManager.instance.ToggleFilter(9,DOFToggled);
		utiles.findChildByName(defaultEffects[2],"icon_d",false).SetActive(DOFToggled);
		utiles.findChildByName(defaultEffects[2],"icon",false).SetActive(!DOFToggled);
		DOFsliderObject.gameObject.SetActive(DOFToggled);
	}
	/// <summary>
	/// Scales the slider value by 30 to get the focal length. For example, 0.5 gives 15 and the
	/// label "15", and 0.1 gives 3, shown as "03" because of the "00" format. The value is written
	/// to the dof component's "focalLength" by name.
	/// </summary>
	void DOFChange(float val)
	{
		Dofvalue =( val * 30) ;
		dofValueLabel.text = Dofvalue.ToString("00") ;
		utiles.SetComponentFValue(dof,"focalLength",Dofvalue);
	}
	
	/// <summary>
	/// mouseMovement is cleared while the depth-of-field slider is held and set again when it is
	/// released.
	/// </summary>
	void OnDOFSliderPressed()
	{
		mouseMovement = false;
	}
	
	void OnDOFSliderReleased()
	{
		mouseMovement = true ;
	}
	/// <summary>
	/// The chosen slow-motion speed, kept apart from Settings.DirectorTimeScale, which is 0 while
	/// paused. TogglePlayPause applies it on resume.
	/// </summary>
	float timeXScale = Settings.DirectorTimeScale;
	public GameObject timeXGui;
	public GameObject timeXGuiReplay ;
	
	void setTimerLabel(string label)
	{
		utiles.findChildByName<UILabelDynamic>(timeXGui,"label",false).TextKey = label;
		utiles.findChildByName<UILabelDynamic>(timeXGuiReplay,"label",false).TextKey = label ;
	}
	
	/// <summary>
	/// Cycles 1 → 0.5 → 0.25 → 0.125 → 1. The live scale is changed only when time is running
	/// (greater than 0), otherwise the choice waits for resume. The exact float comparisons match
	/// because only these values are stored. Any other starting value matches no branch and leaves
	/// everything unchanged.
	/// </summary>
	public void ToggleTimeX()
	{
		if (timeXScale == 1)
		{
			if (Settings.DirectorTimeScale > 0)
				Settings.DirectorTimeScale = 0.5f;
			timeXScale = 0.5f ;
			setTimerLabel("0.5x") ;
		}
		else if (timeXScale == 0.5f)
		{
			if (Settings.DirectorTimeScale > 0)
				Settings.DirectorTimeScale = 0.25f;
			timeXScale  = 0.25f;
			setTimerLabel("0.25x");
		}
		else if (timeXScale == 0.25f)
		{
			if (Settings.DirectorTimeScale > 0)
				Settings.DirectorTimeScale = 0.125f;
			timeXScale  = 0.125f;
			setTimerLabel("0.125x") ;
		}
		else if (timeXScale == 0.125f)
		{
			if (Settings.DirectorTimeScale > 0)
				Settings.DirectorTimeScale = 1;
			timeXScale = 1;
			setTimerLabel("1x");;
		}
	}
	
	
	/// <summary>
	/// Only the paused branch resumes. It applies timeXScale, shows the restore objects outside
	/// replays, and sends OnClick and OnPress to "Pause Button" if the game itself is paused. When
	/// already playing, it just sets shouldPlay again, which hides the controls.
	/// </summary>
	public void TogglePlayPause()
	{
		if (!shouldPlay)
		{
			
			playpauseButton.SetActive(false);
			Settings.DirectorTimeScale = timeXScale;
			Time.timeScale = Settings.DirectorTimeScale;
			
			if (! session.IsReplay)
			{
			
				GUIManager.instance.restoreObjects[0].SetActive(true) ;
				GUIManager.instance.restoreObjects[1].SetActive(true);
			}
			
			if (session.gamePaused)
			{
				GameObject pb = GameObject.Find("Pause Button") ;
				
				pb.SendMessage("OnClick");
				pb.SendMessage("OnPress",true);
				
			}
			
			linkButton.SetActive(false);
			backStepButton.SetActive(false);
			
		}
		shouldPlay = true;
		
	}
	
	/// <summary>
	/// Freezes time only when not connected to Photon; online, the game keeps running but the
	/// controls are still shown.
	/// </summary>
	public void PauseClicked()
	{
		
		playpauseButton.SetActive(true);
		
		backStepButton.SetActive(session.IsReplay);
		if (! PhotonNetwork.connected)
		{
			Settings.DirectorTimeScale = 0;
			Time.timeScale = 0;
		}
		
		GUIManager.instance.restoreObjects[0].SetActive(false) ;
		GUIManager.instance.restoreObjects[1].SetActive(false);
		
		shouldPlay = false;
	}
	
	void ToggleFollow()
	{
		
		shouldFollow = ! shouldFollow ;
		// Saved so that the next Open restores the same choice.
		PlayerPrefsWrapper.SetInt("DirectorShouldFollow",shouldFollow ? 1 : 0 );
	}
	
	
	void ToggleLookAt()
	{

		shouldLookAt = ! shouldLookAt ;
		PlayerPrefsWrapper.SetInt("DirectorShouldLookAt",shouldLookAt ? 1 : 0 );
		if (shouldLookAt)
		{
			refreshTargetName();
		}
	} 
	
	
	internal static bool _link;
	/// <summary>
	/// Linking forces follow on, so the helper moves with the target, and Update copies the
	/// helper's pose straight onto the camera every frame.
	/// </summary>
	public bool link
	{
		get {return _link;}
		set
		{
			_link = value ;
			
			utiles.enableChildrenByName(linkButton.transform,link,"icon_d");
			utiles.enableChildrenByName(linkButton.transform,!link,"icon");
		
			if (link && ! shouldFollow)
			{
				ToggleFollow();
			}
		}
	}
	
	void ToggleLink()
	{
		link = ! link;
	}
	
	void HideCamControls()
	{
		moveUpButton.SetActive(false);
		moveDownButton.SetActive(false);
		moveLeftButton.SetActive(false);
		moveRightButton.SetActive(false);
		
		rotateUpButton.SetActive(false);
		rotateDownButton.SetActive(false);
		rotateLeftButton.SetActive(false);
		rotateRightButton.SetActive(false);
		
		zoomInButton.SetActive(false);
		zoomOutButton.SetActive(false);
	}
	
	void ShowCamControls()
	{
		moveUpButton.SetActive(true);
		moveDownButton.SetActive(true);
		moveLeftButton.SetActive(true);
		moveRightButton.SetActive(true);
		
		rotateUpButton.SetActive(true);
		rotateDownButton.SetActive(true);
		rotateLeftButton.SetActive(true);
		rotateRightButton.SetActive(true);
		
		zoomInButton.SetActive(true);
		zoomOutButton.SetActive(true);
	}
	
	void HideAllControls()
	{
		targetButton.SetActive(false);
		gestureButton.SetActive(false);
		
		HideCamControls();
		
		timeXGui.SetActive(false);
		timeXGuiReplay.SetActive(false);
		stepButton.SetActive(false);
		
		lookatButton.SetActive(false);
		followButton.SetActive(false);
		
		effectsPanel.SetActive(false);
		DOFslider.gameObject.SetActive(false);
		foreach(GameObject go in defaultEffects)
		{
			go.SetActive(false);
		}
		rotateTip.SetActive(false);
		pinchTip.SetActive(false);
		panTip.SetActive(false);
		
	}
	
	/// <summary>
	/// Step and speed controls appear only offline, with the replay or non-replay speed widget
	/// chosen by session.IsReplay. The on-screen camera buttons appear only when gestures are off.
	/// </summary>
	void ShowAllControls()
	{
		
		targetButton.SetActive(true ) ;
		gestureButton.SetActive(true);
		if (! PhotonNetwork.connected)
		{
			stepButton.SetActive(true);
			backStepButton.SetActive(session.IsReplay);
			timeXGui.SetActive(! session.IsReplay);
			timeXGuiReplay.SetActive(session.IsReplay);
		}
		else
		{
			stepButton.SetActive(false);
			backStepButton.SetActive(false);
			timeXGui.SetActive(false);
			timeXGuiReplay.SetActive(false);
			
		}
		lookatButton.SetActive(true);
		followButton.SetActive(true);
		effectsPanel.SetActive(true);
		
		foreach(GameObject go in defaultEffects)
		{
			go.SetActive(true);
		}
		if (gestureEnable)
		{
			HideCamControls();
		}
		else
		{
			ShowCamControls();
		}
		
		DOFslider.gameObject.SetActive(DOFToggled);
		
		refreshTips() ;
	}
	
	/// <summary>
	/// Call order matters here. Target, the helmet point and targetCam must be found before the
	/// helper is located or created. If the camera already has a Rigidbody, the method logs an
	/// error and returns before any of the later setup.
	/// </summary>
	public void Open()
	{
		session = GameSession.instance ;
		IsVisible = true;
		
		lastRealtime = Time.realtimeSinceStartup ;
		if (session.PlayerCar != null)
			Target =  session.PlayerCar.GetComponent<NetworkRigidbody>() ;
		
		if (targetHelmet == null)
			targetHelmet = utiles.findChildByName<Transform>(Target.transform,"HelmetLookat") ;
			
		targetCam = session.mainCamera.GetComponentInParent<InteriorSwitch>().transform ;
		targetCam.gameObject.SendMessage("DisableCamera",SendMessageOptions.DontRequireReceiver) ;
		
		
		
		// Reuses a helper already under the target; otherwise a new one is created at the camera's
		// pose.
		SelfieStickObject = utiles.findChildByName<Transform>(Target,"SelfieStickObject");
		if (SelfieStickObject == null)
		{
			SelfieStickObject = new GameObject("SelfieStickObject").transform ;
			SelfieStickObject.position = targetCam.position ;
			SelfieStickObject.rotation = targetCam.rotation ;
		}
		
		
		if (targetCam.rigidbody != null)
		{
			Debug.LogError("targetCam already has rigidbody") ;
			return ;
		}
		
		// No gravity and a drag of 10 make the camera float and settle quickly. Continuous
		// detection and interpolation keep it from passing through walls and stop it jittering.
		rig = targetCam.gameObject.AddComponent<Rigidbody>() ;
		rig.collisionDetectionMode = CollisionDetectionMode.Continuous ;
		rig.useGravity = false ;
		rig.mass = 1;
		rig.drag = 10;
		rig.angularDrag = 10 ;
		rig.interpolation = RigidbodyInterpolation.Interpolate;
		sp = targetCam.gameObject.AddComponent<SphereCollider>() ;
		sp.radius = 1 ;
		sp.material = mater ;
		
		shouldLookAt = PlayerPrefsWrapper.GetInt("DirectorShouldLookAt",0) == 1 ;
		shouldFollow = PlayerPrefsWrapper.GetInt("DirectorShouldFollow",0) == 1 ;
		
		// When not following, the helper is put on the camera pose so the camera is not pulled
		// away on the first step.
		if (! shouldFollow)
		{
			SelfieStickObject.position = targetCam.position ;
			SelfieStickObject.rotation = targetCam.rotation ;
		}
		
		
		
		if (PhotonNetwork.connected)
		{
			stepButton.SetActive(false);
			backStepButton.SetActive(false);
			timeXGui.SetActive(false) ;
			timeXGuiReplay.SetActive(false);
			
		}
		else
		{
			timeXGui.SetActive(! GameSession.instance.IsReplay);
			timeXGuiReplay.SetActive(GameSession.instance.IsReplay);
			backStepButton.SetActive(GameSession.instance.IsReplay);
		}
		
		if (InteriorSwitch.instance != null)
		{
			InteriorSwitch.instance.EnableHighRes() ;
		}
		
		if (EffectsManager.instance != null)
		{
			EffectsManager.instance.ResetAll() ;
		}
		
		// The director always opens paused, with its controls shown.
		PauseClicked() ;
		
		
		RaycastHit hit;
		
		Vector3 lookAt = Target.transform.position;
		Vector3 bodyToCam = targetCam.position - lookAt;
		
		
		// Casts from the target toward the camera. If level geometry lies between them, the camera
		// is placed colliderRadius short of the hit point, on the target's side.
		if ( Physics.Raycast(lookAt,bodyToCam,out hit,bodyToCam.magnitude , mask) )
		{
			targetCam.position = hit.point - bodyToCam.normalized * colliderRadius;
		}
		
		 utiles.enableChildrenByName(linkButton.transform,link,"icon_d");
		 utiles.enableChildrenByName( linkButton.transform,!link,"icon");
		
		linkButton.SetActive(false);
		
		 // The change-target button is hidden and recorded in toEnableOnClose, so Close turns it
		 // back on.
		 if ( GUIManager.instance != null && GUIManager.instance.ChangeTargetButton != null &&
			  GUIManager.instance.ChangeTargetButton.gameObject.activeInHierarchy)
		{
			GUIManager.instance.ChangeTargetButton.gameObject.SetActive(false);
			toEnableOnClose.Add(GUIManager.instance.ChangeTargetButton.gameObject);
		}
		
		gestureEnable = true;
		HideCamControls();
		
		if (session.IsReplay && ReplayGUI.instance != null)
		{
			ReplayGUI.instance.close();
		}
		


		pcTips.SetActive(false);
		mobileTips.SetActive(true);
		
		
		// Tips are looked up by the child names "swipe", "rotate" and "zoom" under mobileTips, and
		// these replace any tips assigned in the inspector.
		panTip = utiles.findChildByName(mobileTips,"swipe",false);
		rotateTip = utiles.findChildByName(mobileTips,"rotate",false);
		pinchTip = utiles.findChildByName(mobileTips,"zoom",false);
		refreshTips();
		
		if (!session.IsReplay && session.launchPressed)
		{
			session.LaunchRelease();
		}

		
		
		backStepButton.SetActive(session.IsReplay);
		
	}
	
	List<GameObject> toEnableOnClose = new List<GameObject>();
	
	/// <summary>
	/// Destroys the added physics components and returns the camera to its previous state. It
	/// resumes play if paused, restores a time scale of 1, reparents the helper to the target, and
	/// reactivates every object hidden by Open.
	/// </summary>
	public void Close()
	{
		IsVisible = false ;
		EveryplayManager.StopRecord() ;
		if (EffectsManager.instance != null)
		{
			EffectsManager.instance.ResetAll() ;
		}
		
		DestroyObject(rig);
		DestroyObject(sp);
		
		
		if (targetCam != null)
		{
			targetCam.gameObject.SendMessage("EnableLastCamera",SendMessageOptions.DontRequireReceiver) ;
		}
		
		if (InteriorSwitch.instance != null)
		{
			InteriorSwitch.instance.DisableHighRes() ;
		}
		
		if (!shouldPlay)
		{
			TogglePlayPause();
		}
		
		if (Settings.DirectorTimeScale != 1)
		{
			Settings.DirectorTimeScale = 1;
			Time.timeScale = 1;
		}
		
		if (SelfieStickObject != null && Target != null)
			SelfieStickObject.parent = Target.transform ;
		for(int i = 0 ; i < toEnableOnClose.Count;i++)
		{
			toEnableOnClose[i].SetActive(true);
		}
		toEnableOnClose.Clear();
		
		if ( session.IsReplay && ReplayGUI.instance != null)
		{
			ReplayGUI.instance.open();
		}
	}
	
	/// <summary>
	/// moveVector is x = right, y = up and z = forward, which is the zoom direction. rotateVector
	/// is x = yaw and y = pitch. Both are read on each physics step.
	/// </summary>
	Vector3 moveVector = Vector2.zero;
	Vector2 rotateVector = Vector2.zero ;
	
	int _moveLeft = 0;
	/// <summary>
	/// Held buttons set the axis, and release zeroes it; the counter changes by +1 on press and -1
	/// on release.
	/// </summary>
	void rotateLeft(bool flag)
	{
		if (flag)
		{
			rotateVector.x = -1 ;
		}
		else
		{
			rotateVector.x = 0 ;
		}
		_rotateLeft += flag ? 1 : -1 ;
	}
	
	int _moveRight = 0;
	void rotateRight(bool flag)
	{
		if (flag)
		{
			rotateVector.x = 1 ;
		}
		else
		{
			rotateVector.x = 0 ;
		}
		_rotateRight += flag ? 1 : -1 ;
	}
	
	int _moveUp = 0;
	void rotateUp(bool flag)
	{
		if (flag)
		{
			rotateVector.y = 1 ;
		}
		else
		{
			rotateVector.y = 0 ;
		}
		_rotateUp  += flag ? 1 : -1 ;
	}
	
	int _moveDown  = 0;
	void rotateDown(bool flag)
	{
		if (flag)
		{
			rotateVector.y = -1 ;
		}
		else
		{
			rotateVector.y = 0 ;
		}
		_rotateDown  += flag ? 1 : -1 ;
	}
	
	public int scrollSpeed = 1;
	Vector3 camRight ;
	Vector3 camUp ;
	
	int _rotateUp = 0;
	int _rotateDown = 0;
	float _zoomIn = 0;
	float _zoomOut = 0;
	int _rotateRight = 0;
	int _rotateLeft = 0;
	
	void moveLeft(bool flag)
	{
		if (flag)
		{
			moveVector.x = -1 ;
		}
		else
		{
			moveVector.x = 0 ;
		}
		// The camera axes are also refreshed in Update, so this copy matters only until the next
		// frame.
		camRight = targetCam.right ;
		_moveLeft += flag ? 1 : -1 ;
	}
	
	void moveRight(bool flag)
	{
		if (flag)
		{
			moveVector.x = 1 ;
		}
		else
		{
			moveVector.x = 0 ;
		}
		camRight = targetCam.right ;
		_moveRight += flag ? 1 : -1 ;
	}
	
	void moveUp(bool flag)
	{
		if (flag)
		{
			moveVector.y = 1 ;
		}
		else
		{
			moveVector.y = 0 ;
		}
		camUp = targetCam.up ;
		_moveUp  += flag ? 1 : -1 ;
	}
	
	void moveDown(bool flag)
	{
		if (flag)
		{
			moveVector.y = -1 ;
		}
		else
		{
			moveVector.y = 0 ;
		}
		camUp = targetCam.up ;
		_moveDown  += flag ? 1 : -1 ;
	}
	
	
	void zoomIn(bool flag)
	{
		if (flag)
		{
			moveVector.z = 1 ;
		}
		else
		{
			moveVector.z = 0 ;
		}
		_zoomIn += flag ? 1 : -1 ;
	}
	
	void zoomOut(bool flag)
	{
		if (flag)
		{
			moveVector.z = -1 ;
		}
		else
		{
			moveVector.z = 0 ;
		}
		_zoomOut  += flag ? 1 : -1 ;
	}
	
	
	
	public float panSpeed = 1f;
	
	float lookAtDistance = 1f;
	
	bool useKeyboard = false;
	
	
	/// <summary>
	/// Finger input is read first so gesture values are current. FixedUpdate does not run while
	/// Time.timeScale is 0, so it is called here to keep the camera moving while paused.
	/// </summary>
	void Update()
	{	
		updateFingersInput() ;
		camRight = targetCam.right ;
		camUp = targetCam.up  ;
		if (Time.timeScale == 0 )
		{
			FixedUpdate();
		}

		if (link)
		{
			targetCam.position = SelfieStickObject.position ;
			targetCam.rotation = SelfieStickObject.rotation ;
		}
		
		
		
		if (useKeyboard)
		{
			// Keyboard control works only while paused and not auto-rotating. Each axis is the
			// difference of two 0/1 flags, so holding both A and D gives 0.
			if ( (! shouldPlay) && ! autoRotateCamera)
			{
				if (Input.GetKeyDown("a"))
				{
					_moveLeft = 1 ;
				}
				
				if (Input.GetKeyUp("a"))
				{
					_moveLeft = 0 ;
				}
				
				if (Input.GetKeyDown("d"))
				{
					_moveRight = 1 ;
				}
				if (Input.GetKeyUp("d"))
				{
					_moveRight = 0 ;
				}
				
				moveVector.x = (_moveRight - _moveLeft); 
				
				
				
				//Vertical
				if (Input.GetKeyDown("w"))
				{
					_moveUp = 1 ;
				}
				
				if (Input.GetKeyUp("w"))
				{
					_moveUp = 0 ;
				}
				
				if (Input.GetKeyDown("s"))
				{
					_moveDown = 1 ;
				}
				if (Input.GetKeyUp("s"))
				{
					_moveDown = 0 ;
				}
				
				moveVector.y = (_moveUp - _moveDown); 
				
				
				
				// A wheel tick sets zoomTime to the fade time, so FixedUpdate clears the zoom
				// after 0.2 seconds. Arrow keys set zoomTime to 0 so the countdown is skipped and
				// the zoom lasts until key up.
				if (Input.GetAxis("Mouse ScrollWheel") > 0) 
				{
					_zoomIn = scrollSpeed ;
					zoomTime = zoomFadeTime ;
					checkPinchIsDone() ;
				}
				if (Input.GetKeyDown(KeyCode.UpArrow))
				{
					_zoomIn = 1 ;
					zoomTime = 0 ;
				}
				if (Input.GetKeyUp(KeyCode.UpArrow))
				{
					_zoomIn = 0 ;
				}
				
				if (Input.GetAxis ("Mouse ScrollWheel") < 0) 
				{
					_zoomOut = scrollSpeed;
					zoomTime = zoomFadeTime ;
					checkPinchIsDone();
				}
				if (Input.GetKeyDown(KeyCode.DownArrow))
				{
					_zoomOut = 1 ;
					zoomTime = 0 ;
				}
				if (Input.GetKeyUp(KeyCode.DownArrow))
				{
					_zoomOut = 0 ;
				}
				
				keyboardZoom = _zoomIn - _zoomOut ;
			}
		}
	
		if (Input.GetKeyDown(KeyCode.Return)) 
		{
     		// Pressing Return clears the NGUI selection.
     		UICamera.selectedObject = null;
  		}
		
		// Halving every frame makes touch input die away after the finger stops; for example, a
		// rotateVector.x of 4 becomes 2, then 1, then 0.5.
		if (gestureEnable)
		{
			moveVector *= 0.5f;
			rotateVector *= 0.5f;
			_zoomOut *= 0.5f;
			_zoomIn *= 0.5f;
			zoomTime *= 0.5f;
		}
		
	}
	
	float zoomTime = 0.2f;
	Vector3 currentLookAt = Vector3.zero ;
	float zoomFadeTime = 0.2f;
	GameSession session ;
	
	float deltaTime = 0;
	/// <summary>
	/// Uses real elapsed time, so both the single-step countdown and camera movement work while
	/// time is frozen.
	/// </summary>
	void FixedUpdate()
	{
		deltaTime = getRealDeltaTime() ;
		
		if (pauseFor > 0)
		{
			pauseFor  -= deltaTime ;
			if (pauseFor < 0)
			{
				if (!PhotonNetwork.connected)
				{
					Time.timeScale = 0 ;
					Settings.DirectorTimeScale = 0 ;
				}
			}
		}
		
		// The zoom is cleared once zoomTime runs out; zoomTime of 0 (from the arrow keys) never
		// counts down.
		if (_zoomOut  > 0 || _zoomIn > 0  )
		{
			if (zoomTime > 0)
			{
				zoomTime -= deltaTime;
				if (zoomTime <= 0 )
				{
					zoomTime = _zoomOut =  _zoomIn  = 0;
					
				}
			}
			
		}
		
		
		if (targetCam == null )
			return ;
		
		updateMovement();
		
		
		Vector3  vec = targetCam.position - getLookAtPos()	;
		// Hysteresis: the link button appears within 3.2 units and disappears beyond 3.4. The gap
		// stops it flickering near the edge, and moving out of range also unlinks.
		if (vec.magnitude < 3.2f)
		{
			if (! linkButton.activeSelf && ! shouldPlay)
				linkButton.SetActive(true);
		}
		else if  (vec.magnitude > 3.4f)
		{
			if (linkButton.activeSelf)
			{
				linkButton.SetActive(false);
				link = false;
				 utiles.enableChildrenByName(linkButton.transform,link,"icon_d");
				 utiles.enableChildrenByName( linkButton.transform,!link,"icon");
			}
		}
		
	}
	
	Vector3 getLookAtPos()
	{
		if (targetHelmet != null)
			return targetHelmet.position ;
		
		return Target.transform.position;
	}
	
	
	
	void updateMovement()
	{
		// Target is found again from the player car if it was lost, for example after the car
		// object was replaced.
		if (Target == null && session.PlayerCar!= null)
		{
			Target =  session.PlayerCar.GetComponent<NetworkRigidbody>() ;
			refreshTargetName();
		}
		
		moveVector.z += keyboardZoom ;
		// Translation is taken relative to the camera axes. For example, moveVector.x = 1 with a
		// step of 0.02 s moves the helper 0.1 units to the right.
		Vector3 force = (camUp * moveVector.y + camRight * moveVector.x + targetCam.forward * moveVector.z) * deltaTime * 5;
		
		Vector3 brake = -0.1f * rig.velocity ;
		
		
		Vector3 newForce = 2 * force;
		
		if (force !=  Vector3.zero)
		{
			moveWithCollision(SelfieStickObject,force)	;
		}
		
		
		force  = ( SelfieStickObject.up * rotateVector.y  + SelfieStickObject.right * rotateVector.x ) * deltaTime * 5 ; 
		if (force !=  Vector3.zero)
		{
			
			// With look-at on, rotate input moves the helper sideways or up, which orbits the
			// target once it is re-aimed. Without look-at, it yaws around world up and pitches
			// around the helper's right axis.
			if (shouldLookAt)
			{
				moveWithCollision(SelfieStickObject,force)	;
				if (link)
				{
					SelfieStickObject.LookAt(getLookAtPos());
				}
			}
			else
			{
				SelfieStickObject.RotateAround(Vector3.up,rotateVector.x * rotationSpeed * deltaTime);
			   	SelfieStickObject.RotateAround(SelfieStickObject.right,-rotateVector.y * rotationSpeed * deltaTime);
			}
		}
		
		if (shouldLookAt && ! link)
		{
			SelfieStickObject.LookAt(getLookAtPos());	
		}
		
		
		
		// While frozen, the camera closes 5 × deltaTime of the gap to the helper each step and
		// slerps toward its rotation. While running, physics does the same work.
		if (Time.timeScale == 0)
		{
			moveWithCollision(targetCam,(SelfieStickObject.position - targetCam.position) * deltaTime * 5  ) ;
			targetCam.rotation = Quaternion.Slerp(targetCam.rotation,SelfieStickObject.rotation,deltaTime * 3 )  ;
		}
		else if (! link)
		{	
			
			// The cross products are zero when the camera and helper axes line up, so angular
			// velocity grows with misalignment.
			Vector3 rotationMag = 10 * Vector3.Cross(targetCam.forward,SelfieStickObject.forward);
			Vector3 rotationMag2 = 10 * Vector3.Cross(targetCam.right,SelfieStickObject.right);
			
			rig.angularVelocity = (rotationMag + rotationMag2);
			
			// Velocity change is three times the offset to the helper, plus a brake of -0.1 times
			// the current velocity.
			newForce = 3f * (SelfieStickObject.position - targetCam.position);
			rig.AddForce(newForce + brake,ForceMode.VelocityChange);	
		}
		if(autoRotateCamera)
		{
			if (Time.timeScale > 0 )
			{
				Vector3 targetPos = Target.transform.position;
				Vector3 move = (targetCam.up * rotateVector.y  + targetCam.right * rotateVector.x ) * deltaTime * 5 ; 
				autoRotateCameraPos += move;
				// Projects the orbit point back onto the sphere of radius autoRotateDistance
				// around the target.
				autoRotateCameraPos = targetPos + (autoRotateCameraPos - targetPos).normalized * autoRotateDistance;
				
				
				newForce = 2f * (autoRotateCameraPos- targetCam.position);
				rig.AddForce(newForce + brake,ForceMode.VelocityChange);	
			}
		}
		
		
	
	}
	
	float colliderRadius = 1;
	
	
	
	/// <summary>
	/// Casts along the move for its length plus colliderRadius. On a hit, it removes the part of
	/// the move along the surface normal and tries once more, and it stays put if that is blocked
	/// too. For example, a move of (1,0,1) against a wall with normal (-1,0,0) becomes (0,0,1),
	/// which slides along the wall.
	/// </summary>
	void  moveWithCollision(Transform obj, Vector3  move)
	{
		
		RaycastHit hit;
		if (! Physics.Raycast(obj.position,move,out hit,move.magnitude + colliderRadius,mask) )
		{
			obj.position  += move ;	
		}
		else
		{
			
			Vector3 norm = Vector3.Dot(hit.normal,move) * hit.normal ;
			move -= norm ;
			
			if ( ! Physics.Raycast(obj.position,move,out hit,move.magnitude + colliderRadius,mask) )
			{
				obj.position  += move ;
			}
		}
	}
	
	/// <summary>
	/// Wraps a into [min, max] in steps of 360. If a lands in the gap, it returns max when a is
	/// less than 180 past the midpoint, otherwise min. For example, with min -60, max 60 and a =
	/// 100, the result is 60.
	/// </summary>
	float ClampAngle (float a,float min,float max) 
	{
        while (max < min) max += 360f;
        while (a > max) a -= 360f;
        while (a < min) a += 360f;
        if (a > max)
        {
       		if (a -  (max+min) * 0.5f  < 180f)
       			return max;
			return min;
        }
        return a;
	}

	
	bool mouseMovement = true;
	void RegisterInput()
	{
	}
	
	void UnregisterInput()
	{
	}
	
	
	/// <summary>
	/// The helper that all input moves; the camera chases its pose instead of being moved directly.
	/// </summary>
	Transform SelfieStickObject;
	NetworkRigidbody Target;
	bool gestureEnable = false ;
	
	void refreshTips()
	{
		rotateDone = PlayerPrefsWrapper.GetInt("RotateTip",0);
		pinchDone = PlayerPrefsWrapper.GetInt("PinchTip",0);
		panDone  = PlayerPrefsWrapper.GetInt("PanTip",0);
		
		// Tips show only with gestures on while paused, and only until each gesture has been done
		// once.
		bool active = gestureEnable && ! shouldPlay;
		
		rotateTip.SetActive(active && rotateDone != 1);
		pinchTip.SetActive(active && pinchDone != 1) ;
		panTip.SetActive(active && panDone != 1);
	}
	
	void GestureToggle()
	{
		gestureEnable = ! gestureEnable ;
		refreshTips() ;
		
		if ( gestureEnable ) {
			HideCamControls();
			toggleGestureIcon.File = "keymove" ;
		}else {
			ShowCamControls();
			toggleGestureIcon.File = "FingerMove" ;
		}
		
	}
	
	/// <summary>
	/// Finger separation from the previous two-finger frame, used to tell whether the fingers are
	/// pinching in or spreading out.
	/// </summary>
	Vector2 twoFingerDrag;
	/// <summary>
	/// Also refreshes the helmet look-at point. The label comes first from the owner's name, then
	/// the saved player name (default "Player") for the local car, then a FollowCone's name, then
	/// the object name.
	/// </summary>
	void refreshTargetName()
	{
		if (Target != null)
		{
			targetHelmet = utiles.findChildByName<Transform>(Target.transform,"HelmetLookat") ;
			if ( Target.owner != null)
				targetName.text = Target.owner.name ;
			else if(Target.gameObject == session.PlayerCar)
			{
				targetName.text = PlayerPrefsWrapper.GetString("playerName","Player") ;
			}
			else
			{
				FollowCone con = Target.GetComponent<FollowCone>();
				if (con != null)
				{
					targetName.text = con.name;
				}
				else
				{
					targetName.text =  Target.name;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Only in multiplayer time trial. It cycles through every NetworkRigidbody in the order
	/// FindObjectsOfType returns them, going from the last back to the first, and assumes at least
	/// one exists. It then aims at the new target with follow and link off.
	/// </summary>
	public void ChangeTarget()
	{
		if (InitializeMultiplayerTimeTrialMode.instance == null)
			return;
		
		List<NetworkRigidbody> carList = new List<NetworkRigidbody> ();
		NetworkRigidbody [] found = FindObjectsOfType(typeof(NetworkRigidbody)) as NetworkRigidbody [];
		for (int n = 0; n < found.Length; n++)
		{
			carList.Add (found[n]);
		}
		if (Target == carList[carList.Count-1])
		{
			Target = carList[0];
		}
		else
		{
			int index = carList.FindIndex ( x => x == Target) ;
			if ( index != -1)
			{
				Target = carList[index+1] ;
			}
			else
			{
				Debug.LogError("Can not find target in list") ;
			}
		}
		
		shouldLookAt = true ;
		shouldFollow = false ;
		link = false ;
		
		refreshTargetName();
		
	}
	
	/// <summary>
	/// Rebuilds orbit distance and follow height for the current Target and finds or creates its
	/// helper. It then turns follow off, saves that, places the helper on the camera pose and turns
	/// look-at on.
	/// </summary>
	void UpdateCarTarget()
	{
		autoRotateDistance = (Target.transform.position - targetCam.position).magnitude;
		followHeight = SelfieStickObject.position.y - Target.transform.position.y;
				
		targetHelmet = utiles.findChildByName<Transform>(Target.transform,"HelmetLookat") ;
		
		SelfieStickObject = utiles.findChildByName<Transform>(Target,"SelfieStickObject");
		if (SelfieStickObject == null)
		{
			SelfieStickObject = new GameObject("SelfieStickObject").transform ;
			SelfieStickObject.position = targetCam.position ;
			SelfieStickObject.rotation = targetCam.rotation ;
			SelfieStickObject.parent = Target.transform ;
		}
			
		shouldFollow = false ;
		
		
		PlayerPrefsWrapper.SetInt("DirectorShouldFollow",shouldFollow ? 1 : 0 );
		if (! shouldFollow)
		{
			SelfieStickObject.position = targetCam.position ;
			SelfieStickObject.rotation = targetCam.rotation ;
		}
		shouldLookAt = true ;
		
		
	}
	
	
	/// <summary>
	/// Does nothing unless gestures are on and the game is paused. One finger rotates: a delta of
	/// (20,0) with a panSpeed of 1 gives rotateVector.x = 2. Two fingers pan with the sum of both
	/// deltas and zoom with the size of their difference.
	/// </summary>
	void updateFingersInput()
	{
		if (FingerGestures.Instance == null)
			return ;
		
		if ( ! gestureEnable  )
			return ;
		if (shouldPlay )
			return ;
		
		FingerGestures.Finger touch1  = null, touch2 =  null ;
		
		if ( FingerGestures.Touches.Count > 0)
		{
			
			touch1  = FingerGestures.Touches[0]  ;
		}
		
	 	if ( FingerGestures.Touches.Count > 1)
		{
			touch2  = FingerGestures.Touches[1]  ;
		}
	
		
		
		
		Vector2 drag1 = Vector2.zero ;
		Vector2 drag2 = Vector2.zero ;
		
		
		
		if ( FingerGestures.Touches.Count == 1)
		{
			
			if (touch1.Phase == FingerGestures.FingerPhase.Moving)
			{
				drag1 = touch1.DeltaPosition;
			}
			
			Vector2 drag = (drag1  ) * 0.1f * panSpeed;
			rotateVector.x = drag.x ;
			rotateVector.y = drag.y ;
			
			if (rotateDone == 0)
			{
				PlayerPrefsWrapper.SetInt("RotateTip",1);
				rotateDone =1 ;
				rotateTip.SendMessage("StartFading",SendMessageOptions.DontRequireReceiver);
			}
		}
		else if ( FingerGestures.Touches.Count == 2)
		{
			if (touch1.Phase == FingerGestures.FingerPhase.Moving)
			{
				drag1 = touch1.DeltaPosition;
			}
			
			Vector2 move = (drag1)  * 0.1f * panSpeed ;
			
			if (touch2.Phase == FingerGestures.FingerPhase.Moving)
			{
				drag2 = touch2.DeltaPosition;
			}
			Vector2 move2 = (drag2)  * 0.1f * panSpeed ;
			Vector2 move3 = (drag2 + drag1)   * 0.1f * panSpeed ;
			
			
			moveVector.x = move3.x;
			moveVector.y = move3.y;
			
			if (panDone ==0)
			{
				Vector2 p = drag2 + drag1 ;
				// The pan tip counts as done only once the combined drag exceeds 50 pixels in one
				// frame.
				if (p.magnitude > 50)
				{
					PlayerPrefsWrapper.SetInt("PanTip",1);
					panDone = 1;
					panTip.SendMessage("StartFading",SendMessageOptions.DontRequireReceiver);
				}
			}
			
			float val = (drag2 - drag1).magnitude;
			
			moveVector.z =  val * pinchSpeed;
			zoomTime = zoomFadeTime ;
			if (val >50)
			{
				checkPinchIsDone();
			}
			
			// When the fingers are closer together than in the last frame, the zoom sign flips, so
			// pinching in moves backward.
			Vector2 now = (touch2.PreviousPosition -  touch1.PreviousPosition ) ;
			if (now.magnitude < twoFingerDrag.magnitude)
			{
				moveVector.z = -moveVector.z;
			}
			
			twoFingerDrag = now ;
		}
	}
	
	/// <summary>
	/// Fades the pinch tip once and saves that it is done, so it stays hidden in later sessions.
	/// </summary>
	void checkPinchIsDone()
	{
		if ( pinchDone == 0)
		{
			PlayerPrefsWrapper.SetInt("PinchTip",1);
			pinchDone = 1;
			pinchTip.SendMessage("StartFading",SendMessageOptions.DontRequireReceiver);
		}
	}
}
