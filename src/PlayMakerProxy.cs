/*
 * Runs a match's opening: the camera flies in to the player's car, then a 3-2-1-Go countdown
 * starts the game and its clock. Init resets the interior camera and StartFlyBy tweens it to the
 * car. StopFlyBy enables camera control and starts the chain Show3, Show2, Show1, ShowGo,
 * Hide321Go, one second per step. Init, StartFlyBy, StopFlyBy and every chained step call
 * StopAllCoroutines before starting the next coroutine, so each entry cancels whatever part of the
 * sequence is still pending. The ShowCounter methods switch the same five sprites with no timing
 * and without starting the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayMakerProxy : MonoBehaviour
{
	public GameObject tutorialObject;
	public string _0______________________________________________;
	public string GLOBALS_________________________________________;
	[HideInInspector]
	public GameObject AnimationObject;
	public Transform camStartPosition;
	public GameObject CameraButton;
	/// <summary>
	/// Duration in seconds of the fly-in tween in MoveToCar, and so the delay before its oncomplete
	/// callback runs.
	/// </summary>
	public float tTime = 6.0f;
	public GameObject sprite3;
	public GameObject sprite2;
	public GameObject sprite1;
	public GameObject spriteGo;
	public GameObject spriteGoFootball;
	/// <summary>
	/// Assigned in Awake, so when several instances exist, the last one to wake is the one reached
	/// through Instance.
	/// </summary>
	public static PlayMakerProxy Instance = null;
	GameSession session;

	public string _1______________________________________________;
	public string _Initialize;
	
	/// <summary>
	/// Cached by Initialize while the button is still active, because GameObject.Find skips
	/// inactive objects; EnableCamera reactivates it in pro mode, so Initialize must have run
	/// first.
	/// </summary>
	GameObject promodeButton;

	public string _2______________________________________________;
	public string _MoveToCar;

	public GameObject pauseButton;

	public GameObject MAIN;

	public string _4______________________________________________;
	public string _EnableCamera;

	public string _3______________________________________________;
	public string _HidePathSprite;

	public string _5______________________________________________;
	public string _Show3;


	public string _6______________________________________________;
	public string _Show2;


	public string _7______________________________________________;
	public string _Show1;


	public string _8______________________________________________;
	public string _ShowGo;


	public string _9______________________________________________;
	public string _Hide321Go;

	private void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		session = GameSession.instance;
	}

	/// <summary>
	/// Hides the change-target button, which ShowGo shows again in hangout sessions.
	/// </summary>
	internal void Init() {
		Debug.Log("Start");
		StopAllCoroutines();
		StartCoroutine(Initialize());
		GUIManager.instance.ChangeTargetButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The fly-in ends either when its tween completes or when StopFlyBy is called, which Update
	/// does on the Return key while the tutorial is shown.
	/// </summary>
	public void StartFlyBy()
	{
		
		if(tutorialObject)
		{
			tutorialObject.SetActive(true);
		}
		Debug.Log ("StartFlyBy");
		StopAllCoroutines();
		StartCoroutine(MoveToCar());
	}

	void SessionStart()
	{
		session.SessionStart();
	}

	public void StopFlyBy()
	{
		if(tutorialObject)
		{
			tutorialObject.SetActive(false);
		}
		Debug.Log ("StopFlyBy");
		// Stops every running iTween tween, not only the fly-in, before HidePathSprite takes over.
		iTween.Stop();
		StopAllCoroutines();
		StartCoroutine(HidePathSprite());
	}

	IEnumerator Initialize()
	{
		Debug.Log("Initialize");

		// Init can run before Start has cached the session, so it is fetched here as well.
		if (session == null) {
			session = GameSession.instance;
		}




		// Disables the interior camera's scripts, skipping the camera types listed below.
		MonoBehaviour[] mbs = utiles.getAllComponents<MonoBehaviour>( session.interiorCam );
		foreach( MonoBehaviour mb in mbs ) 
		{

			if(mb.GetType() == typeof(Animator) ||
			   mb.GetType() == typeof(DriftCam)||
			   mb.GetType() == typeof(BoostCamera)||
			   mb.GetType() == typeof(LaunchCam)
			   )
			{
				continue;
			}
			
			if(mb.GetType() != typeof(AudioListener) || mb.GetType() != typeof(Transform))
			{
				mb.enabled = false;
			}

		}

		if(camStartPosition)
		{
			// The marker's world position is written as the camera's local position, so the two
			// match only when the camera's parent sits at the origin without rotation or scale.
			session.interiorCam.transform.localPosition = camStartPosition.position;
		}

		promodeButton = GameObject.Find("ProMode Button");
		
		if(promodeButton != null)
		{
			promodeButton.SetActive(false);
		}

		yield break;
	}
	
	IEnumerator MoveToCar()
	{
		Debug.Log("MoveToCar");

		CameraButton.SetActive(false);

		pauseButton.SetActive(false);
		
		// Points the smooth look-at at the car so the camera faces it while travelling.
		session.smLookAt.target = session.PlayerCar.transform;
		
		GameObject go = session.interiorCam.gameObject;

		Hashtable h2 = new Hashtable();
		h2.Add("position", session.PlayerCar.transform.position);
		h2.Add("time",tTime);
		h2.Add ("delay", 0.0f);
		h2.Add ("easetype", iTween.EaseType.linear);
		h2.Add ("looptype", iTween.LoopType.none);
		h2.Add ("oncompletetarget", this.gameObject);
		// Without a tutorial the tween's end calls SessionStart directly; with one it only enables
		// camera control, and the countdown waits for StopFlyBy.
		if(tutorialObject == null)
		{
			h2.Add ("oncomplete", "SessionStart");
		}
		else
		{
			h2.Add ("oncomplete", "EnableCamera");
		}
		h2.Add ("islocal", false);
		h2.Add ("axis", string.Empty);
		iTween.MoveTo(go, h2);

		yield break;

	}
	
	IEnumerator EnableCamera()
	{
		Debug.Log("EnableCamera");

		LookAtTheTarget lat = utiles.findChildByName<LookAtTheTarget>(session.interiorCam.transform, "MainCamera", false );
		if(lat)
		{
			lat.enabled = false;
			lat.transform.localRotation = new Quaternion(0,0,0,0);
		}

		// Camera control gets the car as its target before it is enabled, so it follows the car
		// from its first update.
		CameraControl con = session.cameraControl;
		con.Target = session.PlayerCar.transform;
		con.UpdateTarget();

		utiles.SetCompnentEnable<CameraControl>( session.interiorCam, true );

		session.interiorCam.SendMessage("SwitchToDefaultCam", SendMessageOptions.DontRequireReceiver);

        object proMode;
        // Pro mode applies only when the Photon room's "proMode" custom property holds boolean
        // true; it then switches to the dash cam, shows the car interior and sets the pro flags on
        // the session and RelayMoga.
        if (PhotonNetwork.connected && PhotonNetwork.room.customProperties.TryGetValue("proMode", out proMode) && proMode.Equals(true))
        {
            GameObject cameraButton = GameObject.Find("Camera Button");
            cameraButton.SetActive(false);
            session.interiorCam.SendMessage("SwitchToDashCam", SendMessageOptions.DontRequireReceiver);
            session.isProMode = true;
            RelayMoga.instance.isPro = true;
            CarInterior component = session.PlayerCar.GetComponent<CarInterior>();
            component.ShowInterior(true);
            promodeButton.SetActive(true);
        }

		yield break;
	}

	IEnumerator HidePathSprite()
	{
		Debug.Log("HidePathSprite");
		if(AnimationObject)
		{
			AnimationObject.SendMessage("EndAnimation",SendMessageOptions.DontRequireReceiver);
		}

		session.skipIntroButton.gameObject.SetActive(false);

		// enable camera
		CameraButton.SetActive(true);

		// EnableCamera is started after StopAllCoroutines so that call does not cancel it, while
		// Show3 is awaited.
		StopAllCoroutines();
		StartCoroutine(EnableCamera());
		yield return StartCoroutine(Show3());
	}
	
	IEnumerator Show3()
	{
		
		GUIManager gui = GUIManager.instance;

		if(!session.isMulti)
		{
			RelayGUIInput relayInput = RelayGUIInput.instance;
			if(relayInput.droneButton != null && GameObject.Find("HoverCem"))
			{
				relayInput.droneButton.SetActive(true);
			}
		}

		// In free mode tyres can burst unless the scene sets NoTyreBurst, and the car health
		// display is then shown except during replays.
		if(session.gameLogicType == "free")
		{
			CarVisuals.tyreBurstable = !SceneParameters.ParamExist("NoTyreBurst");
			if(CarVisuals.tyreBurstable)
			{
				GameObject carHealth = Array.Find<GameObject>(gui.restoreObjects, x => x.name == "CarHealthMobile");
				if(carHealth != null)
				{
					carHealth.SetActive(!session.IsReplay);
				}
			}
		}

		// In networked football, this polls once a second until every player's "levelIsLoaded"
		// property is true. A player without the key counts as not loaded and gets false written
		// into the local copy of its properties. The wait gives up after eleven polls: iter
		// reaches 11 after the eleventh one-second wait, 11 > 10 breaks, and the countdown starts
		// anyway.
		if(FootballGameController.Instance != null && PhotonNetwork.connected)
		{
			bool readyToStart = false;
			float iter = 0f;

			while (!readyToStart) 
			{
				readyToStart=true;
				foreach (PhotonPlayer pp in PhotonNetwork.playerList) {

					if(!pp.customProperties.ContainsKey("levelIsLoaded")){
						pp.customProperties["levelIsLoaded"] = false;
					}
					
					if ((bool)pp.customProperties["levelIsLoaded"] == false ) {
						readyToStart = false;
						break;
					}
				}
				if(!readyToStart)
				{
					GuiManager.ShowWaitingOtherPlayers();
					yield return new WaitForSeconds(1f);
					iter ++;
					if(iter > 10 )
					{
						break;
					}
				}
			}
		}

		Debug.Log("Show3");

		// Each step switches off the other sprites before showing its own, so one countdown sprite
		// is visible at a time.
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		sprite3.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		// Stopping this component's coroutines before starting the next step means a second chain,
		// for example from a repeated StopFlyBy, cannot keep running alongside this one.
		StopAllCoroutines();
		yield return StartCoroutine(Show2());
	}
	
	IEnumerator Show2()
	{
		Debug.Log( "Show2" );

		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		sprite3.SetActive(false);
		sprite2.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		
		StopAllCoroutines();
		yield return StartCoroutine(Show1());
	}
	
	IEnumerator Show1()
	{
		Debug.Log( "Show1" );
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		sprite3.SetActive(false);
		sprite2.SetActive(false);
		sprite1.SetActive(true);		
		yield return new WaitForSeconds(1.0f);
		
		StopAllCoroutines();
		yield return StartCoroutine(ShowGo());
	}

	void playAudio(string clipname)
	{
		// Plays only the first AudioSource on the Go sprite whose clip has the given name; if none
		// matches, nothing plays.
		AudioSource[] clips = spriteGo.GetComponents<AudioSource>();
		
		foreach (AudioSource thisiusSource in clips) {
			if (thisiusSource.clip.name == clipname)
			{
				thisiusSource.Play();
				break;
			}
		}
	}
	
	IEnumerator ShowGo()
	{
		Debug.Log( "ShowGo");

		sprite3.SetActive(false);
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		if(FootballGameController.Instance != null)
		{
			spriteGo.SetActive(false);
			spriteGoFootball.SetActive(true);
		}
		else
		{
			spriteGoFootball.SetActive(false);
			spriteGo.SetActive(true);
		}
		// The game starts as "Go" appears, one second before the sprites are hidden and the clock
		// is set in Hide321Go.
		session.startGame();

		yield return new WaitForSeconds(1.0f);
		
		StopAllCoroutines();

		// The change-target button hidden by Init comes back here in hangout sessions.
		if(session.isHangout){
			GUIManager.instance.ChangeTargetButton.gameObject.SetActive(true);
		}

		yield return StartCoroutine(Hide321Go());
	}
	
	IEnumerator Hide321Go()
	{
		Debug.Log("Hide321Go");
		sprite3.SetActive(false);
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		
		StopAllCoroutines();

	
		
		pauseButton.SetActive(true);

		// In football the path-look camera targets the local ball and team ranks are updated; if
		// the ball does not exist yet, only an error is logged.
		if(FootballGameController.Instance != null)
		{
			if(NetworkBall.MyBall != null)
			{
				CamSmoothLookAtFromPos camSmooth = UnityEngine.Object.FindObjectOfType<CamSmoothLookAtFromPos>();
				camSmooth.SetTarget(NetworkBall.MyBall.transform);
				session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver); 
				session.updateTeamRank( );
			}
			else
			{
				Debug.LogError(" NetworkBall.MyBall is null ???");
			}
		}
		
		session.gameStarted = true;
		
		// Multiplayer times the match with Time.realtimeSinceStartup, which ignores
		// Time.timeScale, while time mode uses Time.time, which follows it; other logic types set
		// no clock here.
		if(session.gameLogicType == "multiplayer")
		{
			session.lastTime = Time.realtimeSinceStartup;
			session.SetTime(session.gameTime);
		}
		else if(session.gameLogicType == "time") 
		{
			session.lastTime = Time.time;
			session.SetTime(session.gameTime);
		}


		yield break;
	}


	
	/// <summary>
	/// Gives the same sprite states as the countdown steps, applied at once with no wait.
	/// </summary>
	public void ShowCounter3()
	{
		// shut everything off
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		
		// show what is needed
		sprite3.SetActive(true);
	}
	
	public void ShowCounter2()
	{
		// shut everything off
		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		sprite3.SetActive(false);
		// show what is needed
		sprite2.SetActive(true);
	}
	
	public void ShowCounter1()
	{
		// shut everything off
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
		sprite3.SetActive(false);
		sprite2.SetActive(false);
		// show what is needed
		sprite1.SetActive(true);
	}
	
	public void ShowCounterGo()
	{
		// shut everything off
		sprite3.SetActive(false);
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		// show what is needed
		if(FootballGameController.Instance != null)
		{
			spriteGo.SetActive(false);
			spriteGoFootball.SetActive(true);
		}
		else
		{
			spriteGoFootball.SetActive(false);
			spriteGo.SetActive(true);
		}
	}
	
	public void HideCounters()
	{
		// shut everything off
		sprite3.SetActive(false);
		sprite2.SetActive(false);
		sprite1.SetActive(false);
		spriteGo.SetActive(false);
		spriteGoFootball.SetActive(false);
	}

	void Update () {
		// Return skips the fly-in only while the tutorial object is active in the hierarchy, and
		// the UI selection is cleared before StopFlyBy runs.
		if(tutorialObject != null && tutorialObject.activeInHierarchy)
		{
			if(Input.GetKeyDown(KeyCode.Return))
			{
				UICamera.selectedObject = null;
				StopFlyBy();
			}
		}
	}
}
