/*
 * Drives a showroom camera rig that spins slowly on its own, lets a drag rotate and tilt the view,
 * and toggles the car GUI when the user taps the screen or presses Return. Finger-gesture handlers
 * write touch state into shared fields (rotatingCamera, lastFingersPos, pauseMoveTime), and Update
 * and OnFingerMove read that state. The Show...GUI methods open purchase panels and store each
 * panel's root object in a field. While any of those fields is set, auto rotation stops and new
 * drags are refused. DisableGUI and hideMainGUI clear the fields again. Start caches animstate and
 * cameraDOFS before it subscribes the handlers that use them.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {
	
	
	/// <summary>
	/// Filled lazily by the instance getter.
	/// </summary>
	private static CameraRotate _instance;

    #region public 
    public static CameraRotate instance 
    {
		get 
        {
			// The lookup is repeated on every access while no CameraRotate exists in the scene,
			// because _instance stays null.
			if(_instance==null)
				_instance = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			
			return _instance;
		}
	}
    public GameObject guiObject;
    public GameObject clickCarHint;
    public GameObject newsGameObject;
    public int mainMenuGroup;  
    public GameObject numberPlateObj;
    public GameObject nosObj;
    public GameObject smokeObj;
    public GameObject effectObj;
    public GameObject avatarObj;
	public ToggleUnlockButton UnlockButton;
	public DrawFocuseArea focuserObject;
    public float rotateSpeed = 0.1f;
    public float timeToResumeMove = 1.0f;
    public string numberPlateGUI = "/UI Root (2D)(Number plates)";
    public float inOutAlphaTime = 0.5f;
    #endregion

    #region private members 
    private float rspeed;
    private float pauseMoveTime;
    private float swipeVelocity = 0.0f;
    private GameObject SelectedGUIObj;
    private UIWidget[] fadeInOutWidgets = new UIWidget[0];
    private Color[] WidgetsColors = new Color[0];
    /// <summary>
    /// Static and shared across instances; it holds the most recent hit written by checkIfNGUI.
    /// </summary>
    public static RaycastHit lastHit;

    #endregion

    /// <summary>
    /// Returns true when the screen point lands on a GUI object that carries any of the listed
    /// components, so that taps on the interface do not toggle the car GUI. When the UI raycast
    /// misses, the check falls back to UICamera.fallThrough, and a null result returns false.
    /// </summary>
    private bool checkIfNGUI(Vector2 mPos)
    {
        SelectedGUIObj = !UICamera.Raycast(mPos, ref lastHit) ? UICamera.fallThrough : lastHit.collider.gameObject;

        if (SelectedGUIObj == null)
            return false;

        if (SelectedGUIObj.GetComponent<UIButtonMessage>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<LoadWeeklyRewards>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<LoadMonthlyCars>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<GetWeeklyReturnRewards>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<GetMonthlyReturnCars>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<LoadAd>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<UIButtonMessageParam>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<ChatOptions>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIPopupList>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIButtonScale>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIButtonTween>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIEventListener>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIRadioButton>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<leaderBoardDifficultyButton>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIPanel>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UITexture>() != null)
        {
            return true;
        }
        if (SelectedGUIObj.GetComponent<UIWidget>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<UIDragCamera>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<CreatePrefabCommand>() != null)
        {
            return true;
        }

        if (SelectedGUIObj.GetComponent<CaptureInput>() != null)
        {
            return true;
        }

        return false;
    }


    //initial values
    public GameObject cameraObject;
    private DepthOfFieldScatter cameraDOFS;
    public scrollerNextButton selectNextCar;
    public scrollerNextButton selectPrevCar;
    public UILabel carNameLabel;
    private AnimationState animstate;
    public bool inputEnabled = false;
    public GameObject mainCollider;
    public float cameraHeight = 0.3942461f;

    #region game events
    /// <summary>
    /// For initial values.
    /// Run once per game
    /// </summary>
    private scrollerNextButton[] snbs;	
    /// <summary>
    /// rspeed starts at full rotateSpeed. The tilt animation is frozen (speed 0) at 0.8 of its
    /// length, so OnFingerMove controls the tilt by setting normalizedTime directly instead of
    /// letting the animation play.
    /// </summary>
    void Start()
    {
        rspeed = rotateSpeed;
        guiObject.SetActive(false);

        // This requires that the first child has an animation with an "UpDownCamera" clip.
        animstate = transform.GetChild(0).animation["UpDownCamera"];
        animstate.enabled = true;
        animstate.weight = 1f;
        animstate.speed = 0f;
        animstate.normalizedTime = 0.8f;

        // The camera is found among the children. Depth of field stays off until a purchase panel
        // turns it on.
        cameraObject = gameObject.GetComponentInChildren<Camera>().gameObject;
        cameraDOFS = cameraObject.GetComponent<DepthOfFieldScatter>();

        if (cameraDOFS)
        {
            cameraDOFS.enabled = false;
        }

        if(focuserObject == null)
        {
            focuserObject = cameraObject.GetComponent<DrawFocuseArea>();
        }

        CarVisuals.tyreBurstable = false;

        // Finger down/up here, and the move and swipe handlers in RegisterInput, stay subscribed
        // from Start until OnDestroy. They therefore still run while this component is disabled,
        // whereas the tap handler follows OnEnable/OnDisable.
        FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;

        FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;

        RegisterInput();
    }

    void OnDestroy()
    {
        FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;

        FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;

        UnregisterInput();
    }


    /// <summary>
    /// Holds the Time.time at which guiIsVisible last cleared an open GUI.
    /// </summary>
    float lastCallTime = 0;

    void OnEnable()
    {	
        // The GUI is restored on enable only if it was showing.
        if(inputEnabled)
        {
            guiObject.SetActive(true);
        }
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    void OnDisable()
    {	
        if(inputEnabled)
        {
            guiObject.SetActive(false);
        }
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }
    #endregion

    #region fadingGui
    /// <summary>
    /// Passing true fades guiObject in over inOutAlphaTime, and false fades it out.
    /// </summary>
    void showHidWidgets(bool inOut)
    {
        FadeInOutWidgets.showHideGO(guiObject, this.gameObject, inOut, inOutAlphaTime);
    }

    void DisableCollider()
    {

    }
    void EnableCollider()
    {

    }

    #endregion

    #region public calls
    /// <summary>
    /// Ignores calls made within one real-time second of CarChangeTime. For example, with
    /// CarChangeTime 0, a call at realtimeSinceStartup 0.6 returns at once (0.6 &lt; 1).
    /// </summary>
    public void EnableGUI()
    {
        if (Time.realtimeSinceStartup - CarChangeTime < 1.0f)
            return;

        // This runs before the inputEnabled check, so an open panel is closed, or Photon is
        // disconnected, even when the GUI is already shown.
        hideMainGUI();

		focuserObject.EnableFocus();
        ShowArrow();
        // Once the arrows are back, an already enabled GUI returns here, so the news animation
        // does not replay.
        if (inputEnabled)
            return;

        inputEnabled = true;
        guiObject.SetActive(true);
        // The news clip plays backwards from its end.
        var animationName = newsGameObject.animation.clip.name;
        newsGameObject.animation[animationName].speed = -1;
        // ensure animation starts at the very end
        newsGameObject.animation[animationName].normalizedTime = 1;
        newsGameObject.animation.Play(animationName);

        showHidWidgets(true);
    }

    /// <summary>
    /// When any GuiManager element is open, clears it and returns true so that the caller stops.
    /// The first press therefore only closes the open element, and the next press opens the new
    /// panel.
    /// </summary>
    private bool guiIsVisible()
    {
        if (GuiManager.ElementsCount > 0)
        {
            GuiManager.ClearGui();
            lastCallTime = Time.time;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The Show...GUI methods follow the same sequence: close any open GUI, hide the main GUI, bail
    /// out on a locked car, fade out the scroller arrows, open the named panel, record its root and
    /// blur the background.
    /// </summary>
    public void ShowNumberPlateGUI()
    {
        if (guiIsVisible())
            return;

        if (inputEnabled == true)
            DisableGUI();


        // The scroller buttons are cached once. Unity returns an empty array rather than null when
        // none exist, so in practice only the length check matters.
        if (snbs == null)//for Reference
            snbs = guiObject.GetComponentsInChildren<scrollerNextButton>();

        if (snbs != null)
        {
            if (snbs.Length > 0)
            {
                // Only the first button's lock state is consulted. For a locked car no panel
                // opens, but DisableGUI has already run by this point.
                if (snbs[0].IsSelectedCarLocked())
                {
                    return;
                }
            }

            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, false, 0.1f);
            }
        }

        // The same path as the default numberPlateGUI, which the next line looks up once the panel
        // exists.
        GuiManager.SetGui("UI Root (2D)(Number plates)");


        // A non-null numberPlateObj marks the panel as open. Update then halts auto rotation, drag
        // start is blocked, and DisableGUI or hideMainGUI close it.
        numberPlateObj = utiles.Find(numberPlateGUI).gameObject;

        // Depth of field blurs the scene behind the panel and is switched off again when panels
        // close.
        if (cameraDOFS)
        {
            cameraDOFS.enabled = true;
        }
        focuserObject.DisableFocus();
    }

    void ShowBuyNosGUI()
    {
        if (guiIsVisible())
            return;

        if (inputEnabled == true)
            DisableGUI();

        if (snbs == null)//for Reference
            snbs = guiObject.GetComponentsInChildren<scrollerNextButton>();

        if (snbs != null)
        {
            if (snbs.Length > 0)
            {
                if (snbs[0].IsSelectedCarLocked())
                {
                    return;
                }
            }

            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, false, 0.1f);
            }
        }

        GuiManager.SetGui("BuyNos");
        // Update subtracts Time.deltaTime from this value each frame, and OnFingerMove ignores
        // drags while it is positive. Drag rotation therefore stays off for about 1000 seconds
        // unless something else lowers this public field.
        DisableRotating = 1000;

        nosObj = utiles.Find("/BuyNos").gameObject;

        if (nosObj != null)
        {
            // Points the buy button's message at this component, which forwards the purchase to
            // UnlockButton.
            utiles.findChildByName<UIButtonMessage>(nosObj,"BuyButton").target = this.gameObject;
            
            //update nos
            int nosCount = PlayerPrefsWrapper.GetInt("NOS");
            
            int consumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos");
            // Remaining count is bought minus consumed, clamped at 0. For example, 3 bought and 5
            // consumed gives -2, which is shown as 0.
            int remindNosCount = nosCount - consumedNos;
            
            if (remindNosCount < 0)
                remindNosCount = 0;
            
            utiles.findChildByName<UILabel>(nosObj,"NosCount").text = remindNosCount.ToString();
        }

        if (cameraDOFS)
        {
            cameraDOFS.enabled = true;
        }
		focuserObject.DisableFocus();
    }

    /// <summary>
    /// Forwards to UnlockButton; the same applies to the smoke, effect and helmet handlers.
    /// </summary>
    void OnNosBuy()
    {
		UnlockButton.OnNosBuy();
    }


    void ShowBuySmokeGUI()
    {
        if (guiIsVisible())
            return;

        if (inputEnabled == true)
            DisableGUI();

        if (snbs == null)//for Reference
            snbs = guiObject.GetComponentsInChildren<scrollerNextButton>();

        if(snbs != null)
            {
            if (snbs.Length > 0)
            {
                if (snbs[0].IsSelectedCarLocked())
                {
                    return;
                }
            }

            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, false, 0.1f);
            }
        }

        GuiManager.SetGui("BuySmoke");
        DisableRotating = 1000;
        smokeObj = utiles.Find("/BuySmoke").gameObject;

        if (smokeObj != null)
        {
            utiles.findChildByName<UIButtonMessage>(smokeObj,"BuyButton").target = this.gameObject;
        
            //update smokes
            int smokesCount = PlayerPrefsWrapper.GetInt("SMOKE");
        
            int consumedSmokes = PlayerPrefsWrapper.GetInt("ConsumedSmoke");
            
            // Same clamp as for NOS: a negative difference is shown as 0.
            int remindSmokesCount = smokesCount - consumedSmokes;
            
            if (remindSmokesCount < 0)
                remindSmokesCount = 0;
            
            utiles.findChildByName<UILabel>(smokeObj,"SmokeCount").text = remindSmokesCount.ToString();
        }

        if (cameraDOFS)
            cameraDOFS.enabled = true;

		focuserObject.DisableFocus();
    }

    void OnSmokeBuy()
    {
		UnlockButton.OnSmokeBuy();
    }

    void OnEffectBuy()
    {
		UnlockButton.OnEffectBuy();
    }

    void ShowBuyAvatarGUI()
    {
        if (guiIsVisible())
            return;

        if (inputEnabled == true)
            DisableGUI();

        if (snbs == null)//for Reference
            snbs = guiObject.GetComponentsInChildren<scrollerNextButton>();

        if (snbs != null)
        {
            if (snbs.Length > 0)
            {
                if (snbs[0].IsSelectedCarLocked())
                {
                    return;
                }
            }

            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, false, 0.1f);
            }
        }

        // The car name is blanked while the avatar panel is open.
        if (carNameLabel)
            carNameLabel.text = string.Empty;

        GuiManager.SetGui("BuyAvatar");
        DisableRotating = 1000;
        avatarObj = utiles.Find("/BuyAvatar").gameObject;

        if (avatarObj != null)
        {
            // Uses the parameterised message component, matching OnHelmetBuy's string argument.
            utiles.findChildByName<UIButtonMessageParam>(avatarObj,"BuyHelmetButton").target = this.gameObject;
        }

        if (cameraDOFS)
            cameraDOFS.enabled = true;

        focuserObject.DisableFocus();
    }

    void OnHelmetBuy(string helmetId)
    {
		UnlockButton.OnHelmetBuy(helmetId);
    }

    void ShowBuyEffectGUI()
    {
        if (guiIsVisible())
            return;

        if (inputEnabled == true)
            DisableGUI();

        if (snbs == null)//for Reference
            snbs = guiObject.GetComponentsInChildren<scrollerNextButton>();

        if (snbs != null)
        {
            if (snbs.Length > 0)
            {
                if (snbs[0].IsSelectedCarLocked())
                {
                    return;
                }
            }

            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, false, 0.1f);
            }
        }

        GuiManager.SetGui("BuyEffect");
        DisableRotating = 1000;
        effectObj = utiles.Find("/BuyEffect").gameObject;

        if (effectObj != null)
        {
            utiles.findChildByName<UIButtonMessage>(effectObj,"BuyButton").target = this.gameObject;
        
            //update effects
            int effectCount = PlayerPrefsWrapper.GetInt("EFFECT");
        
            int consumedEffect = PlayerPrefsWrapper.GetInt("ConsumedEffect");
            int remindEffectCount = effectCount - consumedEffect;
            
            if (remindEffectCount < 0)
                remindEffectCount = 0;
            
            utiles.findChildByName<UILabel>(effectObj,"EffectCount").text = remindEffectCount.ToString();
        	}

        if (cameraDOFS)
            cameraDOFS.enabled = true;

		focuserObject.DisableFocus();
    }

    /// <summary>
    /// Fades every cached scroller arrow back in. Before snbs has been cached, nothing happens.
    /// </summary>
    public void ShowArrow()
    {
        
        if (snbs != null)
        {
            foreach (var snb in snbs)
            {
                FadeInOutWidgets.showHideGO(snb.gameObject, null, true, 0.1f);
            }
        }
    }

    /// <summary>
    /// Focus is re-enabled first, even when the GUI is already off. With a panel open, this closes
    /// all panels and restores the arrows but leaves inputEnabled true. Only a call with no panel
    /// open actually hides the GUI.
    /// </summary>
    public void DisableGUI()
    {
		focuserObject.EnableFocus();
        if (inputEnabled == false)
            return;

        if (numberPlateObj || nosObj || smokeObj || effectObj || avatarObj)//if you open one and dont close - close all of them
        {
            avatarObj = null;
            numberPlateObj = null;
            nosObj = null;
            smokeObj = null;
            effectObj = null;
            GuiManager.ClearGui();

            if (snbs != null)
            {
                foreach (var snb in snbs)
                {
                    FadeInOutWidgets.showHideGO(snb.gameObject, null, true, 0.1f);
                }
            }

            if (cameraDOFS)
            {
                cameraDOFS.enabled = false;
            }
            return;
        }


        // Reached only when no panel is open: the news clip plays forward from its start and the
        // widgets fade out.
        inputEnabled = false;

        var animationName = newsGameObject.animation.clip.name;
        newsGameObject.animation[animationName].speed = 1;
        // ensure animation starts at the very beginning
        newsGameObject.animation[animationName].normalizedTime = 0;
        newsGameObject.animation.Play(animationName);

        showHidWidgets(false);
    }
    #endregion

    #region touch events
    void RegisterInput()
    {
        FingerGestures.OnFingerMoveBegin += FingerGestures_OnFingerMoveBegin;

        FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;

        FingerGestures.OnFingerMoveEnd += FingerGestures_OnFingerMoveEnd;

       FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwipe;
    }

    void UnregisterInput()
    {
        FingerGestures.OnFingerMoveBegin -= FingerGestures_OnFingerMoveBegin;

        FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;

        FingerGestures.OnFingerMoveEnd -= FingerGestures_OnFingerMoveEnd;

        FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwipe;

    }

    private Vector2 currentFingerPos = Vector2.zero;

    /// <summary>
    /// Stores the press position for the tap-distance test in OnFingerUp and cancels any stored
    /// swipe.
    /// </summary>
    void FingerGestures_OnFingerDown (int fingerIndex, Vector2 fingerPos)
    {
        currentFingerPos = fingerPos;
        swipeVelocity = 0;      
    }
	
	/// <summary>
	/// Treats a release as a tap when it is no more than 10 pixels from the last press. For
	/// example, a press at (100,200) and release at (106,208) is exactly 10 apart, so it counts.
	/// Taps are ignored while a DirectorGarage instance exists or when they land on the GUI.
	/// </summary>
	void FingerGestures_OnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
        if (DirectorGarage.instance != null)
            return;


        // currentFingerPos comes from the most recent finger down of any finger index.
        if (Vector2.Distance(fingerPos, currentFingerPos) > 10.0f)
            return;

        if (checkIfNGUI(fingerPos))
            return;

        if (inputEnabled)
        {
            DisableGUI();
        }
        else
        {
            EnableGUI();
        }
	}
    /// <summary>
    /// Closes every open purchase panel and restores the arrows and sharp focus. If no panel is
    /// open, it instead disconnects from Photon and clears the GUI stack, which happens on each
    /// EnableGUI made with no panel open.
    /// </summary>
    void hideMainGUI()
    {
        if (numberPlateObj || nosObj || smokeObj || effectObj || avatarObj)
        {
            //if you open one and dont close - close all of them
            avatarObj = null;
            numberPlateObj = null;
            nosObj = null;
            smokeObj = null;
            effectObj = null;
            GuiManager.ClearGui();

            if (snbs != null)
            {
                foreach (var snb in snbs)
                {
                    FadeInOutWidgets.showHideGO(snb.gameObject, null, true, 0.1f);
                }
            }

            if (cameraDOFS)
            {
                cameraDOFS.enabled = false;
            }
        }
        else
        {
            PhotonNetwork.Disconnect();
            GuiManager.ClearGui();
        }

    }

	void FingerGestures_OnFingerTap (int fingerIndex, Vector2 fingerPos)
	{
        if (DirectorGarage.instance != null)
            return;

	}
	
	/// <summary>
	/// A drag starts only when no purchase panel is active. pauseMoveTime is reset so that auto
	/// spin waits timeToResumeMove seconds after the drag ends.
	/// </summary>
	void FingerGestures_OnFingerMoveBegin (int fingerIndex, Vector2 fingerPos)
	{
        if (numberPlateObj && numberPlateObj.activeSelf == true)
            return;
        if (nosObj && nosObj.activeSelf == true)
            return;
        if (smokeObj && smokeObj.activeSelf == true)
            return;
        if (effectObj && effectObj.activeSelf == true)
            return;

        if (avatarObj && avatarObj.activeSelf == true)
            return;

        rotatingCamera = true;
        pauseMoveTime = timeToResumeMove;
        // lastFingersPos has 10 slots indexed by fingerIndex, so an index of 10 or more throws
        // IndexOutOfRangeException.
        lastFingersPos[fingerIndex] = fingerPos;
	}


   
    //only once when swipe left or right
    void FingerGestures_OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        if (DirectorGarage.instance != null)
            return;

        // Only swipes faster than 2000 are kept, signed negative for left and positive for right.
        if (velocity > 2000.0f)
        {
            if (direction == FingerGestures.SwipeDirection.LEFT)
            {
                swipeVelocity = -velocity;
            } 
            else if(direction == FingerGestures.SwipeDirection.RIGHT)
            {
                swipeVelocity = velocity;
            }
        }
    }

    void FingerGestures_OnFingerSwipeChangeCar(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        if (DirectorGarage.instance != null)
            return;

        if (!inputEnabled && checkIfNGUI(currentFingerPos))
        {
            return;
        }
    }

    private bool rotatingCamera = false;
    Vector2[] lastFingersPos = new Vector2[10];
    /// <summary>
    /// Each move is applied as a delta from the previous position. Ten pixels horizontally yaw the
    /// rig by 1 degree, and vertical movement scrubs the tilt animation at 1000 pixels per full
    /// range, clamped to 0..1. For example, a step of (30, 50) yaws 3 degrees and adds 0.05 to the
    /// tilt.
    /// </summary>
    void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
    {
        if (!rotatingCamera)
            return;

        if (DisableRotating > 0)
            return;

        Vector2 dif1 = fingerPos - lastFingersPos[fingerIndex];

        transform.rotation *= Quaternion.Euler(0f, dif1.x / 10.0f, 0f);

        animstate.normalizedTime = Mathf.Clamp(animstate.normalizedTime + dif1.y / 1000f, 0f, 1f);
        
        
        // Storing the position keeps the next delta incremental rather than relative to the drag
        // start.
        lastFingersPos[fingerIndex] = fingerPos;
    }

	void FingerGestures_OnFingerMoveEnd (int fingerIndex, Vector2 fingerPos)
	{
        rotatingCamera = false;
	}
    #endregion

    #region singleton
    /// <summary>
    /// Returns component T from RewardsChecker's selected grid car, or null when nothing is
    /// selected.
    /// </summary>
    T getSelected<T>() where T : Component
    {
        GameObject selected = RewardsChecker.instance.carsGrid.Selected;
        if (selected != null)
            return selected.GetComponent<T>();

        return null;
    }
    #endregion


    /// <summary>
    /// Seconds during which drag rotation is refused; Update counts it down to zero or slightly
    /// below.
    /// </summary>
    public float DisableRotating = 0;
    float CarChangeTime = 0;
    /// <summary>
    /// The keyboard shortcuts work only when the GUI stack is empty and neither the tutorial nor
    /// the inbox is visible. Left and right arrows click the scroller buttons, and Return toggles
    /// the GUI the same way a tap does.
    /// </summary>
    void Update()
    {
        if(GuiManager.gui_stack == null || GuiManager.gui_stack.Count == 0)
        {
            if(ShowTutorial.IsVisible == false && InboxUIHandler.isVisible == false)
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    selectPrevCar.SendMessage("OnClick");
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    selectNextCar.SendMessage("OnClick");
                }
                else if(Input.GetKeyDown(KeyCode.Return))
                {
                    // Clears NGUI's selected object before toggling.
                    UICamera.selectedObject = null;
                    if(inputEnabled)
                    {
                        DisableGUI();
                    }
                    else
                    {
                        EnableGUI();
                    }
                }
            }
        }

        if (DisableRotating > 0)
            DisableRotating -= Time.deltaTime;

        // Dragging, or any open panel, stops auto spin and drops rspeed to 0, so afterwards the
        // spin ramps up from rest.
        if (rotatingCamera ||
            numberPlateObj != null ||
            nosObj != null ||
            smokeObj != null ||
            effectObj != null ||
            avatarObj != null)
        {
            rspeed = 0;
            return;
        }

        // After a drag ends, the auto spin holds off until pauseMoveTime runs out.
        if (pauseMoveTime > 0)
        {
            pauseMoveTime -= Time.deltaTime;
            return;
        }
        else
        {
            if (rspeed < rotateSpeed)
            {
                // Speed climbs by 0.01 per second. With the default rotateSpeed of 0.1, full speed
                // returns about 10 seconds after the pause ends.
                rspeed += 0.01f * Time.deltaTime;
            }
        }


        // Spins the rig about the world up axis by rspeed times the frame time.
        transform.RotateAround(Vector3.up, rspeed * Time.deltaTime);
    }
}
