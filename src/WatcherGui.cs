/*
 * Drives a spectator camera. Open takes over the scene camera's parent, adds a damped Rigidbody
 * and SphereCollider to it, and places a SelfieStickObject guide that input moves; Close removes
 * them and gives control back. Touch gestures, keyboard keys and on-screen buttons all write the
 * shared moveVector, rotateVector and zoom values, which updateMovement reads to step the guide
 * with wall-sliding raycasts. The camera chases the guide with physics forces, copies it when link
 * is on, or is moved by hand while time is paused. Other handlers toggle effects, cycle the
 * watched target and fade one-time gesture tips.
 */
using UnityEngine;
using System.Collections.Generic;

public class WatcherGui : MonoBehaviour
{
    public GameObject lookatButton;
    public GameObject followButton;
    public GameObject linkButton;
    public GameObject stepButton;
    public GameObject playpauseButton;


    public GameObject pauseButton;
    public GameObject effectsPanel;
    public GameObject[] defaultEffects;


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
    private static WatcherGui _instance;
    public Transform targetCam;
    public Transform targetHelmet;
    public bool controlPosition = false;
    public bool controlRotation = false;
    public PhysicMaterial mater;
    private Rigidbody rig;
    private SphereCollider sp;
    public GameObject Target;
    public NetworkRigidbody TargetCar;
    public GameObject LikeButton;
    public UILabel TargetLabel;
    bool snapShotMode = false;
    bool autoRotateCamera = false;
    Vector3 autoRotateCameraPos = Vector3.zero;
    /// <summary>
    /// Looks up the first WatcherGui in the scene on first use and caches it; if none exists it
    /// returns null and searches again on the next call.
    /// </summary>
    public static WatcherGui instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WatcherGui>();
            }
            return _instance;
        }
    }
    float followHeight = 0;
    public bool SnapShotMode
    {
        set
        {
            snapShotMode = value;
        }
        get
        {
            return snapShotMode;
        }
    }
    /// <summary>
    /// Turning this on sets rotateVector.x to 0.1 for a steady orbit and snapshots the camera
    /// position and its distance to Target as the orbit radius, so targetCam and Target must be
    /// set; turning it off zeroes rotateVector.x. While gestures are on, Update halves rotateVector
    /// every frame, so this push fades unless input renews it.
    /// </summary>
    public bool AutoRotateCamera
    {
        set
        {
            autoRotateCamera = value;
            rotateVector.x = autoRotateCamera == false ? 0 : 0.1f;
            if (autoRotateCamera == true)
            {
                autoRotateCameraPos = targetCam.transform.position;
                autoRotateDistance = (Target.transform.position - targetCam.transform.position).magnitude;
            }
        }
        get
        {
            return autoRotateCamera;
        }
    }
    /// <summary>
    /// Close runs here too, so the added Rigidbody and collider are removed and the previous camera
    /// is re-enabled when this object goes away.
    /// </summary>
    void OnDestroy()
    {
        Close();
    }

    public float movementSpeed = 10.0f;
    public float rotationSpeed = 10.0f;

    private float autoRotateDistance = 1.0f;

    float lastRealtime;

    /// <summary>
    /// Uses realtimeSinceStartup so movement keeps working when Time.timeScale is 0; each call
    /// measures the time since the previous call, and only FixedUpdate calls it, including the
    /// calls Update makes while paused.
    /// </summary>
    float getRealDeltaTime()
    {
        float realDeltaTime = Time.realtimeSinceStartup - lastRealtime;
        lastRealtime = Time.realtimeSinceStartup;
        return realDeltaTime;
    }

    int mask;
    bool useKeyboard;
    private void Awake()
    {
        // Raycasts for the camera and guide only test the wall, ground and Buildings layers.
        mask = 1 << LayerMask.NameToLayer("wall") |
               1 << LayerMask.NameToLayer("ground") |
               1 << LayerMask.NameToLayer("Buildings");

        // Resetting the clock keeps the first real delta from spanning all the time since startup.
        lastRealtime = Time.realtimeSinceStartup;
        useKeyboard = false;
    }
    GameSession session;
    private void Start()
    {
        // session must be cached before Open, which reads session.nextCone and session.mainCamera.
        session = GameSession.instance;
        Open();
        AdManager.ShowBannerAd(GoogleMobileAds.Api.AdPosition.Bottom);
        LikeButton.gameObject.SetActive(false);
    }

    bool focusToggled = false;
    bool blurToggled = false;
    /// <summary>
    /// Each click flips the flag, passes it to filter 3 of EffectsManager and swaps the icon_d and
    /// icon children of the first defaultEffects entry so only the matching icon shows.
    /// </summary>
    void FocusClicked()
    {
        focusToggled = !focusToggled;
        EffectsManager.instance.ToggleFilter(3, focusToggled);
        utiles.findChildByName(defaultEffects[0], "icon_d", false).SetActive(focusToggled);
        utiles.findChildByName(defaultEffects[0], "icon", false).SetActive(!focusToggled);
    }
    /// <summary>
    /// Works only in multiplayer time trial with a car targeted; the button is then hidden, and
    /// TogglePlayPause shows it again only for a car with zero likes.
    /// </summary>
    void LikeClicked()
    {
        if (InitializeMultiplayerTimeTrialMode.instance != null && TargetCar != null)
        {
            InitializeMultiplayerTimeTrialMode.instance.Like(TargetCar);
            LikeButton.SetActive(false);
        }
    }
    /// <summary>
    /// Same pattern as FocusClicked, using filter 8 and the second defaultEffects entry.
    /// </summary>
    void BlurClicked()
    {
        blurToggled = !blurToggled;
        EffectsManager.instance.ToggleFilter(8, blurToggled);
        utiles.findChildByName(defaultEffects[1], "icon_d", false).SetActive(blurToggled);
        utiles.findChildByName(defaultEffects[1], "icon", false).SetActive(!blurToggled);
    }


    /// <summary>
    /// Cycles Target through a list of session.nextCone followed by every NetworkRigidbody found,
    /// wrapping from the last back to the first; with [cone, carA, carB], Target carB becomes cone
    /// and cone becomes carA. A Target missing from the list is logged and kept. Nothing happens
    /// outside multiplayer time trial.
    /// </summary>
    public void TogglePlayPause()
    {
        if (InitializeMultiplayerTimeTrialMode.instance != null)
        {
            List<GameObject> objs = new List<GameObject>();
            objs.Add(session.nextCone);
            NetworkRigidbody[] networkObjects = FindObjectsOfType(typeof(NetworkRigidbody)) as NetworkRigidbody[];
            for (int i = 0; i < networkObjects.Length; i++)
            {
                objs.Add(networkObjects[i].gameObject);
            }

            if (Target == objs[objs.Count - 1])
            {
                Target = objs[0];
                // TargetCar becomes null when the chosen object has no NetworkRigidbody, which
                // clears the label below.
                TargetCar = Target.GetComponent<NetworkRigidbody>();

            }
            else
            {
                int index = objs.FindIndex(x => x == Target);

                if (index != -1)
                {
                    Target = objs[index + 1];
                    TargetCar = Target.GetComponent<NetworkRigidbody>();

                }
                else
                {
                    Debug.LogError("Can not find target in list");
                }
            }

            // Stays null when the new Target has no HelmetLookat child, and getLookAtPos then
            // falls back to the Target position.
            targetHelmet = utiles.findChildByName<Transform>(Target.transform, "HelmetLookat", false);
            if (TargetCar != null)
            {
                TargetLabel.text = TargetCar.playerId;
            }
            else
            {
                TargetLabel.text = string.Empty;
            }
            LikeButton.gameObject.SetActive(TargetCar != null && TargetCar.likes == 0);
        }
    }


    void ToggleLookAt()
    {
    }

    bool _link = false;
    /// <summary>
    /// When true, Update copies the guide's pose onto the camera each frame and the physics chase
    /// in updateMovement is skipped.
    /// </summary>
    public bool link
    {
        get
        {
            return _link;
        }
        set
        {
            _link = value;
        }
    }

    void ToggleLink()
    {
        link = !link;
    }

    /// <summary>
    /// Hides the movement, rotation and zoom buttons plus the time, step, look-at and follow
    /// buttons, the effects panel and every default effect button.
    /// </summary>
    void HideAllControls()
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

        timeXGui.SetActive(false);
        stepButton.SetActive(false);
        lookatButton.SetActive(false);
        followButton.SetActive(false);
        effectsPanel.SetActive(false);
        foreach (GameObject go in defaultEffects)
        {
            go.SetActive(false);
        }
    }
    void ShowAllControls()
    {
        // Step and time controls are offered only when not connected to Photon.
        if (!PhotonNetwork.connected)
        {
            stepButton.SetActive(true);
            timeXGui.SetActive(true);
        }
        else
        {
            stepButton.SetActive(false);
            timeXGui.SetActive(false);
        }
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
    public GameObject timeXGui;

    public int scrollSpeed = 1;
    public void Open()
    {
        Debug.Log("=========================== open watcher =============================");
        // With no target chosen, the watcher starts on the session's next cone.
        if (Target == null)
        {
            Target = session.nextCone;
            TargetLabel.text = string.Empty;
        }

        lastRealtime = Time.realtimeSinceStartup;
        if (targetHelmet == null)
            targetHelmet = utiles.findChildByName<Transform>(Target.transform, "HelmetLookat", false);
        // The watcher moves the transform holding the InteriorSwitch above the main camera, not
        // the camera itself.
        targetCam = session.mainCamera.GetComponentInParent<InteriorSwitch>().transform;
        targetCam.gameObject.SendMessage("DisableCamera", SendMessageOptions.DontRequireReceiver);
        // Reuses a guide left under Target by an earlier Close, otherwise creates one at the
        // camera's pose.
        SelfieStickObject = utiles.findChildByName<Transform>(Target, "SelfieStickObject", false);
        if (SelfieStickObject == null)
        {
            SelfieStickObject = new GameObject("SelfieStickObject").transform;
            SelfieStickObject.position = targetCam.position;
            SelfieStickObject.rotation = targetCam.rotation;
        }
        // Returning here skips the rest of the setup, including the wall check, link icons and
        // gesture tips.
        if (targetCam.rigidbody != null)
        {
            Debug.LogError("targetCam already has rigidbody");
            return;
        }
        // No gravity and heavy drag, so the camera stops quickly once the forces from
        // updateMovement stop.
        rig = targetCam.gameObject.AddComponent<Rigidbody>();
        rig.collisionDetectionMode = CollisionDetectionMode.Continuous;
        rig.useGravity = false;
        rig.mass = 1;
        rig.drag = 10;
        rig.angularDrag = 10;
        rig.interpolation = RigidbodyInterpolation.Interpolate;

        sp = targetCam.gameObject.AddComponent<SphereCollider>();
        // The sphere radius matches colliderRadius, the gap the raycasts keep from walls.
        sp.radius = 1f;
        sp.material = mater;
        // Starting the guide at the camera pose keeps the camera from jumping when the chase
        // begins.
        SelfieStickObject.position = targetCam.position;
        SelfieStickObject.rotation = targetCam.rotation;

        if (PhotonNetwork.connected)
        {
            stepButton.SetActive(false);
            timeXGui.SetActive(false);
        }

        RaycastHit hit;
        Vector3 pos = Target.transform.position;
        Vector3 targetDir = targetCam.position - pos;
        // If a wall lies between target and camera, the camera is pulled in to colliderRadius
        // short of the hit; a camera 10 units out with a wall at 6 ends 5 units from the target.
        if (Physics.Raycast(pos, targetDir, out hit, targetDir.magnitude, mask))
        {
            targetCam.position = hit.point - targetDir.normalized * colliderRadius;
        }

        utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
        utiles.enableChildrenByName(linkButton.transform, !link, "icon");
        linkButton.SetActive(false);

        // Open always starts in gesture mode with the on-screen camera buttons hidden.
        gestureEnable = true;
        HideCamControls();

        pcTips.SetActive(false);
        mobileTips.SetActive(true);
        panTip = utiles.findChildByName(mobileTips, "swipe", false);
        rotateTip = utiles.findChildByName(mobileTips, "rotate", false);
        pinchTip = utiles.findChildByName(mobileTips, "zoom", false);
        refreshTips();
    }

    public UITextureDynamic toggleGestureIcon;
    public GameObject pinchTip;
    public GameObject rotateTip;
    public GameObject panTip;
    int pinchDone = 0;
    int rotateDone = 0;
    int panDone = 0;
    public GameObject mobileTips;
    public GameObject pcTips;

    bool gestureEnable = true;
    public float panSpeed = 1;
    Transform SelfieStickObject;

    /// <summary>
    /// Stops recording, resets effects, removes the components Open added and asks the camera rig
    /// to re-enable its previous camera.
    /// </summary>
    public void Close()
    {
        EveryplayManager.StopRecord();
        if(EffectsManager.instance != null)
        {
            EffectsManager.instance.ResetAll();
        }

        DestroyObject(rig);
        DestroyObject(sp);
        if (targetCam)
        {
            targetCam.gameObject.SendMessage("EnableLastCamera", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogError("targetCam");
        }
        Debug.LogError("Fix this");
        // Advances Target as TogglePlayPause does, then parks the guide under Target so the next
        // Open finds and reuses it.
        TogglePlayPause();
        if (Target != null && SelfieStickObject != null)
        {
            SelfieStickObject.parent = Target.transform;
        }
    }

    int _moveLeft = 0;
    /// <summary>
    /// Each button handler sets one axis while held and zeroes it on release, so releasing either
    /// of two opposite buttons stops that axis. Its counter goes up on press and down on release,
    /// and keyboard handling in Update overwrites the move counters.
    /// </summary>
    void moveLeft(bool flag)
    {

        if (flag == true)
        {
            moveVector.x = -1;
        }
        else
        {
            moveVector.x = 0;
        }
        camRight = targetCam.right;

        _moveLeft += flag == false ? -1 : +1;
    }
    int _moveRight = 0;
    void moveRight(bool flag)
    {
        if (flag == true)
        {
            moveVector.x = 1;
        }
        else
        {
            moveVector.x = 0;
        }
        camRight = targetCam.right;

        _moveRight += flag == false ? -1 : +1;
    }
    int _moveUp = 0;
    void moveUp(bool flag)
    {
        if (flag == true)
        {
            moveVector.y = 1;
        }
        else
        {
            moveVector.y = 0;
        }
        camUp = targetCam.up;

        _moveUp += flag == false ? -1 : +1;
    }

    int _moveDown = 0;
    void moveDown(bool flag)
    {
        if (flag == true)
        {
            moveVector.y = -1;
        }
        else
        {
            moveVector.y = 0;
        }
        camUp = targetCam.up;

        _moveDown += flag == false ? -1 : +1;

    }

    int _rotateUp = 0;
    /// <summary>
    /// Sets the vertical orbit input; updateMovement turns rotateVector into guide motion around
    /// the look-at point.
    /// </summary>
    void rotateUp(bool flag)
    {
        if (flag == true)
        {
            rotateVector.y = 1;
        }
        else
        {
            rotateVector.y = 0;
        }

        _rotateUp += flag == false ? -1 : +1;

    }
    int _rotateDown = 0;
    void rotateDown(bool flag)
    {
        if (flag == true)
        {
            rotateVector.y = -1;
        }
        else
        {
            rotateVector.y = 0;
        }
        _rotateDown += flag == false ? -1 : +1;

    }

    /// <summary>
    /// The zoom counters are floats because scrolling sets them to scrollSpeed and the gesture-mode
    /// halving in Update leaves fractions.
    /// </summary>
    float _zoomIn = 0;
    void zoomIn(bool flag)
    {
        if (flag == true)
        {
            moveVector.z = 1;
        }
        else
        {
            moveVector.z = 0;
        }
        _zoomIn += flag == false ? -1 : +1;
    }
    float _zoomOut = 0;
    void zoomOut(bool flag)
    {
        if (flag == true)
        {
            moveVector.z = -1;
        }
        else
        {
            moveVector.z = 0;
        }

        _zoomOut += flag == false ? -1 : +1;

    }


    int _rotateRight = 0;
    void rotateRight(bool flag)
    {
        if (flag == true)
        {
            rotateVector.x = 1;
        }
        else
        {
            rotateVector.x = 0;
        }

        _rotateRight += flag == false ? -1 : +1;
    }

    int _rotateLeft = 0;
    void rotateLeft(bool flag)
    {
        if (flag == true)
        {
            rotateVector.x = -1;
        }
        else
        {
            rotateVector.x = 0;
        }
        _rotateLeft += flag == false ? -1 : +1;
    }

    /// <summary>
    /// Camera-space input: x right, y up, z forward for zoom; rotateVector x and y orbit the guide
    /// around the look-at point.
    /// </summary>
    Vector3 moveVector = Vector2.zero;
    Vector2 rotateVector = Vector2.zero;
    float lookAtDistance = 1;
    float colliderRadius = 1;
    void Update()
    {
        updateFingersInput();

        if (Target == null)
        {
            Target = session.nextCone;
            TargetCar = null;
            TargetLabel.text = string.Empty;
        }

        // Physics steps stop when timeScale is 0, so FixedUpdate is called here to keep the camera
        // moving while paused.
        if (Time.timeScale == 0)
            FixedUpdate();
        if (link)
        {
            targetCam.position = SelfieStickObject.position;
            targetCam.rotation = SelfieStickObject.rotation;
        }

        // Axes are refreshed each frame so movement stays relative to the current view.
        camRight = targetCam.right;
        camUp = targetCam.up;

        // useKeyboard starts false in Awake.
        if (useKeyboard)
        {
            //----------- HORIZONTAL ---------------
            if (Input.GetKeyDown(KeyCode.A))
            {
                _moveLeft = 1;
            }
            if (Input.GetKeyUp(KeyCode.A))
            {
                _moveLeft = 0;
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                _moveRight = 1;
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                _moveRight = 0;
            }
            // Holding both A and D gives 1 - 1 = 0, so the moves cancel.
            moveVector.x = _moveRight - _moveLeft;

            if (Input.GetKeyDown(KeyCode.W))
            {
                _moveUp = 1;
            }
            if (Input.GetKeyUp(KeyCode.W))
            {
                _moveUp = 0;
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                _moveDown = 1;
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                _moveDown = 0;
            }
            moveVector.y = _moveUp - _moveDown;
            //--------------------------------

            //----------------ZOOM---------------
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                _zoomIn = scrollSpeed;
                zoomTime = zoomFadeTime;
                checkPinchIsDone();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                _zoomIn = 1;
                zoomTime = 0;
            }
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                _zoomIn = 0;
            }

            if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                _zoomOut = scrollSpeed;
                zoomTime = zoomFadeTime;
                checkPinchIsDone();
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                _zoomOut = 1;
                zoomTime = 0;
            }
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                _zoomOut = 0;
            }
            // updateMovement adds keyboardZoom to moveVector.z on every physics step.
            keyboardZoom = _zoomIn - _zoomOut;
            //------------------------------
        }

        // Halving each frame makes gesture input fade: an input of 1 drops to 0.125 after three
        // frames without new touches.
        if (gestureEnable)
        {
            moveVector *= 0.5f;
            rotateVector *= 0.5f;
            _zoomOut *= 0.5f;
            _zoomIn *= 0.5f;
            zoomTime *= 0.5f;
        }
    }

    float keyboardZoom = 0;



    Vector3 camRight; Vector3 camUp;

    void FixedUpdate()
    {

        deltaTime = getRealDeltaTime();

        if (targetCam == null)
        {
            return;
        }
        updateMovement();
        Vector3 lookAtPos = getLookAtPos();
        // Beyond 3.4 units from the look-at point the link button is hidden and link is turned
        // off; at 3.4 or less nothing changes here.
        float dist = (targetCam.position - lookAtPos).magnitude;
        if (dist < 3.2f)
        {
        }
        else if (dist > 3.4f && linkButton.activeSelf)
        {
            linkButton.SetActive(false);
            link = false;
            utiles.enableChildrenByName(linkButton.transform, link, "icon_d");
            utiles.enableChildrenByName(linkButton.transform, !link, "icon");
        }
    }



    #region gestures



    /// <summary>
    /// One finger orbits through rotateVector; two fingers pan by the sum of their deltas and zoom
    /// by the difference. A finger that is not moving contributes zero.
    /// </summary>
    void updateFingersInput()
    {
        if (FingerGestures.Instance == null)
            return;
        if (gestureEnable == false)
            return;
        FingerGestures.Finger f0 = null;
        FingerGestures.Finger f1 = null;
        if (FingerGestures.Touches.Count > 0)
            f0 = FingerGestures.Touches[0];
        if (FingerGestures.Touches.Count > 1)
            f1 = FingerGestures.Touches[1];

        Vector2 f0Vec = Vector2.zero;
        Vector2 f1Vec = Vector2.zero;
        if (FingerGestures.Touches.Count == 1)
        {
            if (f0.Phase == FingerGestures.FingerPhase.Moving)
            {
                f0Vec = f0.DeltaPosition;
            }

            // A one-finger delta of (20, 0) with panSpeed 1 gives rotateVector.x = 2.
            Vector2 move = f0Vec * 0.1f * panSpeed;
            rotateVector.x = move.x; rotateVector.y = move.y;
            if (rotateDone == 0)
            {
                // The first one-finger touch stores the rotate tip as done in prefs and fades it.
                PlayerPrefsWrapper.SetInt("watcher_RotateTip", 1);
                rotateDone = 1;
                rotateTip.SendMessage("StartFading", SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (FingerGestures.Touches.Count == 2)
        {
            if (f0.Phase == FingerGestures.FingerPhase.Moving)
            {
                f0Vec = f0.DeltaPosition;
            }
            Vector2 f0Move = f0Vec * 0.1f * panSpeed;
            if (f1.Phase == FingerGestures.FingerPhase.Moving)
            {
                f1Vec = f1.DeltaPosition;
            }
            Vector2 f1Move = f1Vec * 0.1f * panSpeed;
            // The sum is used, not the average, so two fingers each moving 10 pixels pan by 2 at
            // panSpeed 1.
            Vector2 move = (f1Vec + f0Vec) * 0.1f * panSpeed;
            moveVector.x = move.x; moveVector.y = move.y;
            if (panDone == 0)
            {
                Vector2 move2 = f1Vec + f0Vec;
                // The pan tip counts as learned only after a combined move of more than 50 pixels.
                if (move2.magnitude > 50)
                {
                    PlayerPrefsWrapper.SetInt("watcher_PanTip", 1);
                    panDone = 1;
                    panTip.SendMessage("StartFading", SendMessageOptions.DontRequireReceiver);
                }
            }

            // diff is never negative, so the zoom direction is set below from whether the fingers
            // moved apart or together.
            float diff = (f1Vec - f0Vec).magnitude;
            moveVector.z = diff * pinchSpeed;

            zoomTime = zoomFadeTime;
            if (diff > 50)
            {
                checkPinchIsDone();
            }

            Vector2 fingersDrag = f1.PreviousPosition - f0.PreviousPosition;
            // If the fingers' separation shrank since the last frame the zoom is reversed to move
            // out; twoFingerDrag starts at zero, so the first two-finger frame always zooms in.
            if (fingersDrag.magnitude < twoFingerDrag.magnitude)
            {
                moveVector.z = -moveVector.z;
            }
            twoFingerDrag = fingersDrag;
        }

    }

    /// <summary>
    /// Stores the pinch tip as done and fades it the first time only.
    /// </summary>
    void checkPinchIsDone()
    {
        if (pinchDone == 0)
        {
            PlayerPrefsWrapper.SetInt("watcher_PinchTip", 1);
            pinchDone = 1;
            pinchTip.SendMessage("StartFading", SendMessageOptions.DontRequireReceiver);
        }

    }
    #endregion

    float deltaTime = 0;
    Vector3 currentLookAt;
    Vector3 oldPos;
    Quaternion olrRot;

    /// <summary>
    /// Look-at target in order: the helmet anchor, then Target, then the world origin.
    /// </summary>
    Vector3 getLookAtPos()
    {
        if (targetHelmet != null)
        {
            return targetHelmet.transform.position;
        }
        else if (Target == null)
        {
            return Vector3.zero;
        }
        else
        {
            return Target.transform.position;
        }
    }
    /// <summary>
    /// Moves the guide from the input vectors, then makes the camera follow it by physics, directly
    /// while paused, or by an orbit around Target in auto-rotate mode.
    /// </summary>
    void updateMovement()
    {
        // rig exists only between Open and Close, so input is ignored outside that window.
        if (rig == null) { return; }

        moveVector.z += keyboardZoom;

        // With moveVector.x 1 and a delta of 0.02 s the guide moves 0.1 units to the camera's
        // right.
        Vector3 amount = (
                             (camUp * moveVector.y +
                              camRight * moveVector.x +
                              targetCam.forward * moveVector.z)
                         ) * deltaTime * 5f;

        // Damping opposes a tenth of the current velocity in each force added below.
        Vector3 vFriction = -0.1f * rig.velocity;
        Vector3 vAngularFriction = -1 * rig.angularVelocity;
        Vector3 vForceToLook = 2.0f * amount;

        if (amount != Vector3.zero)
        {
            moveWithCollision(SelfieStickObject, amount);
        }


        // Rotation input moves the guide along its own up and right; the LookAt that follows keeps
        // it facing the target, so repeated steps orbit the target.
        amount = (
                    (SelfieStickObject.up * rotateVector.y +
                     SelfieStickObject.right * rotateVector.x)

                ) * deltaTime * 5f;

        if (amount != Vector3.zero)
        {
            moveWithCollision(SelfieStickObject, amount);
            if (link == true)
            {
                SelfieStickObject.LookAt(getLookAtPos());
            }
        }

        if (link == false)
        {
            SelfieStickObject.LookAt(getLookAtPos());
        }

        // Paused: the camera is moved by transform a fraction of the gap each step and its
        // rotation slerped toward the guide, since the Rigidbody is not simulated.
        if (Time.timeScale == 0)
        {
            moveWithCollision(targetCam, (SelfieStickObject.position - targetCam.position) * deltaTime * 5f);
            targetCam.rotation = Quaternion.Slerp(targetCam.rotation, SelfieStickObject.rotation, deltaTime * 3f);
        }
        else if (link == false)
        {
            Vector3 rotationAxis = Vector3.zero;
            Vector3 lookAtPos = getLookAtPos();
            // These cross products are zero when the camera and guide axes line up, so the spin
            // stops once the camera matches the guide's orientation.
            Vector3 cam_up = 10 * Vector3.Cross(targetCam.forward, SelfieStickObject.forward);
            Vector3 cam_right = 10 * Vector3.Cross(targetCam.right, SelfieStickObject.right);

            rig.angularVelocity = (cam_up + cam_right);
            vForceToLook = 3.0f * (SelfieStickObject.position - targetCam.position);
            // Pulls with three times the gap as a velocity change, offset by the damping term.
            rig.AddForce(vForceToLook + vFriction, ForceMode.VelocityChange);
        }


        //auto rotate
        if (autoRotateCamera == true && Time.timeScale > 0)
        {
            // Moves the orbit point by the rotation input, then puts it back on a sphere of radius
            // autoRotateDistance around Target; at radius 10, a sideways step of 0.1 is rescaled
            // to stay 10 away.
            Vector3 targetPosition = Target.transform.position;
            Vector3 move = (
                             (targetCam.up * rotateVector.y +
                              targetCam.right * rotateVector.x)

                        ) * deltaTime * 5f;
            autoRotateCameraPos += move;
            autoRotateCameraPos = targetPosition + (autoRotateCameraPos - targetPosition).normalized * autoRotateDistance;
            vForceToLook = 2.0f * (autoRotateCameraPos - targetCam.position);

            rig.AddForce(vForceToLook + vFriction, ForceMode.VelocityChange);
        }


    }


    /// <summary>
    /// Switches between gesture mode, with buttons hidden and tips shown, and button mode with the
    /// on-screen camera buttons.
    /// </summary>
    void GestureToggle()
    {
        gestureEnable = !gestureEnable;
        refreshTips();
        if (gestureEnable)
        {
            HideCamControls();
            toggleGestureIcon.File = "keymove";
        }
        else
        {
            ShowCamControls();
            toggleGestureIcon.File = "FingerMove";
        }
    }

    /// <summary>
    /// Re-reads the tip flags from prefs, where 1 means learned, so tips learned in earlier
    /// sessions stay hidden; button mode hides all three.
    /// </summary>
    void refreshTips()
    {
        rotateDone = PlayerPrefsWrapper.GetInt("watcher_RotateTip", 0);
        pinchDone = PlayerPrefsWrapper.GetInt("watcher_PinchTip", 0);
        panDone = PlayerPrefsWrapper.GetInt("watcher_PanTip", 0);

        if (gestureEnable)
        {
            rotateTip.SetActive(rotateDone == 1 ? false : true);
            pinchTip.SetActive(pinchDone == 1 ? false : true);
            panTip.SetActive(panDone == 1 ? false : true);
        }
        else
        {
            rotateTip.SetActive(false);
            pinchTip.SetActive(false);
            panTip.SetActive(false);
        }


    }
    void HideCamControls()
    {
        #region Camera Controls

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
        #endregion
    }
    void ShowCamControls()
    {
        #region Camera Controls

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
        #endregion
    }

    /// <summary>
    /// Casts along move for its length plus colliderRadius; on a hit it removes the part of move
    /// into the surface and tries once more, moving nothing if that also hits. Moving (1, 0, 1)
    /// into a wall with normal (-1, 0, 0) leaves (0, 0, 1), a slide along the wall.
    /// </summary>
    void moveWithCollision(Transform obj, Vector3 move)
    {
        RaycastHit hit;
        if (!Physics.Raycast(obj.position, move, out hit, move.magnitude + colliderRadius, mask))
            obj.position += move;
        else
        {
            Vector3 k = Vector3.Dot(hit.normal, move) * hit.normal;
            move -= k;
            if (!Physics.Raycast(obj.position, move, out hit, move.magnitude + colliderRadius, mask))
                obj.position += move;
        }
    }



    /// <summary>
    /// Wraps a into [min, max] in steps of 360 and, if it lands in the gap, returns the nearer
    /// bound; with min -30 and max 30, an angle of 100 gives 30 and 200 gives -30.
    /// </summary>
    float ClampAngle(float a, float min, float max)
    {
        while (max < min)
            max += 360;
        while (a > max)
            a -= 360;
        while (a < min)
            a += 360;
        if (a > max)
        {
            if (a - (max + min) * 0.5f < 180)
                return max;
            else
                return min;
        }
        return a;
    }

    private float zoomFadeTime = 0.2f;

    /// <summary>
    /// Scales the finger-delta difference into forward zoom.
    /// </summary>
    public float pinchSpeed = 1f;


    /// <summary>
    /// Set to zoomFadeTime on scroll or pinch and halved each frame in gesture mode.
    /// </summary>
    float zoomTime = 0;
    /// <summary>
    /// Finger separation from the previous two-finger frame, used to tell a pinch in from a pinch
    /// out.
    /// </summary>
    Vector2 twoFingerDrag;
}
