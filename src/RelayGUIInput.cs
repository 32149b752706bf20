/*
 * Turns player input from the keyboard, on-screen touch controls, device tilt, a gamepad path, a
 * wheel controller and motion sticks into shared steering, throttle, brake and handbrake values,
 * and writes them into the session's car control each frame. Update polls the source chosen by
 * currentControl, can force throttle for auto-accelerate, then calls updateCarControl to map
 * steerValue, forwardValue, reverseValue, brakeValue and handbrakeValue onto gear, motor and
 * brake. On-screen buttons feed the same fields through the public do* methods, and the some*Bool
 * flags they set stop polled sources from overwriting them. callStart must run before controls are
 * switched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RelayGUIInput : MonoBehaviour
{
    public bool onDunes;
    public bool onRace;

    /// <summary>
    /// Reused buffer that getThrustmasterInput fills by ref from the wheel controller every frame;
    /// its brake, steering, accelerator and paddle fields become the shared input values.
    /// </summary>
    public WheelCtrl.InputValue _input = new WheelCtrl.InputValue();

    /// <summary>
    /// Selects which get*Input method Update polls; set through SetControlType or switchControl, or
    /// to Thrustmaster by InitWheel when a connected wheel is found.
    /// </summary>
    public ControlType currentControl;

    /// <summary>
    /// Backing field for enableControls; while false, Update returns right after drone processing,
    /// so no input is polled and the car receives no new values.
    /// </summary>
    private bool _enableControls;

    /// <summary>
    /// SetControlType maps stored strings onto these members by exact name, except Thrustmaster,
    /// whose string is not matched and falls through to Keyboard.
    /// </summary>
    public enum ControlType
    {
        Keyboard,
        Joystick,
        Accelerometer,
        Joypad,
        Steering,
        MotionsStick,
        Moga,
        Thrustmaster
    }

    public enum BaseOrientation
    {
        Portrait,
        LandscapeLeft,
        LandscapeRight
    }

    /// <summary>
    /// Only the false-to-true transition has a side effect: doAccelerate(false) clears
    /// forwardValue, someForwardBool and the accelerate slider, so throttle left from before the
    /// disable does not resume when input comes back. Setting true while already true does nothing
    /// extra.
    /// </summary>
    public bool enableControls
    {
        get
        {
            return _enableControls;
        }
        set
        {
            if (!_enableControls)
            {
                if (value)
                {
                    doAccelerate(false);
                }
            }
            _enableControls = value;
        }
    }

    /// <summary>
    /// If a Director exists it is destroyed immediately; otherwise the GUI is switched to Director
    /// and the new instance is opened if that created one. pauseMenu is looked up by object name
    /// once and then cached.
    /// </summary>
    public void ToggleDirectorMode()
    {
        if (pauseMenu == null)
        {
            pauseMenu = GameObject.Find("Anchor - Pause Menu");
        }

        if (Director.instance != null)
        {
            DestroyImmediate(Director.instance.gameObject);
        }
        else
        {
            GuiManager.SetGui("Director", string.Empty);
            if (Director.instance != null)
            {
                Director.instance.Open();
            }
        }
    }
    /// <summary>
    /// HoverCem is searched for once and cached; with none in the scene the call does nothing.
    /// Turning on shows the battery on the button label, hides the main camera, aims the drone at
    /// the player car and retargets every LookAtTheTargetVisible at the drone. Turning off reverses
    /// that and saves the battery level and the current UTC time, which processDrone uses to pace
    /// recharging.
    /// </summary>
    public void ToggleDroneMode()
    {
        if (hoverCem == null)
        {
            hoverCem = FindObjectOfType(typeof(HoverCem)) as HoverCem;
        }
        if (hoverCem)
        {
            isDroneEnabled = !isDroneEnabled;

            if (isDroneEnabled)
            {
                UILabelDynamic label = utiles.findChildByName<UILabelDynamic>(droneButton, "Label");
                if (label)
                {
                    label.TextKey = mathUtiles.ToInt(readyTimeDrone).ToString();
                }

                session.mainCamera.SetActive(false);
                hoverCem.targetCar = session.PlayerCar.transform;
                hoverCem.startPosition = session.mainCamera.transform.parent;
                hoverCem.EnableDrone();

                LookAtTheTargetVisible[] ltvs = (LookAtTheTargetVisible[])FindObjectsOfType(typeof(LookAtTheTargetVisible));
                foreach (LookAtTheTargetVisible ltv in ltvs)
                {
                    ltv.target = hoverCem.transform;
                }
                utiles.enableChildrenByName(droneButton.transform, false, "icon");
            }
            else
            {
                hoverCem.DisableDrone();
                session.mainCamera.SetActive(true);

                LookAtTheTargetVisible[] ltvs = (LookAtTheTargetVisible[])FindObjectsOfType(typeof(LookAtTheTargetVisible));
                foreach (LookAtTheTargetVisible ltv in ltvs)
                {
                    ltv.target = session.mainCamera.transform;
                }

                // Restarting the recharge clock here means the first recharge step comes at least
                // 3 seconds after the drone is turned off.
                lastDroneHealTime = DateTime.UtcNow;
                PlayerPrefsWrapper.SetFloat("DroneBatteryLeft", readyTimeDrone);
                PlayerPrefsWrapper.SetString("DroneLastHealTime", lastDroneHealTime.ToOADate().ToString());
                utiles.enableChildrenByName(droneButton.transform, true, "icon");
            }
        }
    }

    /// <summary>
    /// Setup that must run before switchControl or UpdateControlSettings are used: it starts the
    /// ground timer, collects motionsStick components on this object (enableMotionsStick skips them
    /// while mStick is null), stores the local positions and handbrake scale of the on-screen
    /// controls, finds RelayMoga if none was assigned, and finally applies saved settings. Every
    /// referenced UI field must be assigned or the caching step throws.
    /// </summary>
    public void callStart()
    {
        lastOnGroundTime = Time.time;

        mStick = ((GameObject)gameObject).GetComponents<motionsStick>();

        CACHEaccelerateButton = accelerateButton.transform.localPosition;
        CACHEreverseButton = reverseButton.transform.localPosition;
        CACHEleftButton = leftButton.transform.localPosition;
        CACHErightButton = rightButton.transform.localPosition;
        CACHEhandbrakeButton = handbrakeButton.transform.localPosition;
        CACHEhandbrakeButtonScale = handbrakeButton.transform.localScale;
        CACHEboostButton = boostButton.transform.localPosition;
        CACHEaccelerateSlider = accelerateSlider.transform.localPosition;
        CACHEnguiStick = nguiStick.transform.localPosition;
        CACHEnguiSteering = nguiSteering.transform.localPosition;
        CACHEsteeringSlider = steeringSlider.transform.localPosition;

        // rMoga must be non-null before keyboard input runs, since getKeyboardInput reads
        // rMoga.pressedRight for the horn.
        if (rMoga == null)
        {
            rMoga = GetComponent<RelayMoga>();
        }

        UpdateControlSettings();
    }

    /// <summary>
    /// Drone battery in units from 0 to droneMax; drains while the drone flies and regains one unit
    /// per 3 seconds otherwise.
    /// </summary>
    private float readyTimeDrone = 100f;
    private float droneMax = 100f;

    public float droneFillSpeed = 1f;
    /// <summary>
    /// Units drained per second of flight; at 1, a full battery of 100 lasts about 100 seconds.
    /// </summary>
    public float droneDepleteSpeed = 1f;

    /// <summary>
    /// Last seen pressed state per action name, used by processAction to fire once per press rather
    /// than every frame while held.
    /// </summary>
    private Dictionary<string, bool> buttonBools = new Dictionary<string, bool>();

    public float throttleSpeed = 1f;

    private float lastPitchValue = -1f;

    private static float GEARSPEEDMIN = 0.2f;

    /// <summary>
    /// Boolean options are stored as strings and count as on only when exactly "true"; any other
    /// value, including a missing key, turns them off. Sensitivities default to 0.5. The keyboard
    /// sensitivities have no setting of their own and copy the steering one.
    /// </summary>
    public void UpdateControlSettings()
    {
        Debug.Log("update controls....");

        // control flip
        // -------------------------------- //
        string s_controlFlip = PlayerPrefsWrapper.GetString("ControlFlip", "false");
        if (s_controlFlip == "true")
        {
            // flip controls
            controlFlip = true;
        }
        else
        {
            // don't flip controls
            controlFlip = false;
        }

        // auto accelerate
        // -------------------------------- //
        string s_autoAccelerate = PlayerPrefsWrapper.GetString("AutoAccelerate", "false");
        if (s_autoAccelerate == "true")
        {
            // enable auto
            autoAccelerate = true;
        }
        else
        {
            // disable auto
            autoAccelerate = false;
        }
        // m_autoAccelerate is the live copy that braking, reversing and handbrake clear;
        // autoAccelerate stays the user setting it is restored from.
        m_autoAccelerate = autoAccelerate;

        // sensitivity values
        // -------------------------------- //
        accelerometerSensitivity = PlayerPrefsWrapper.GetFloat("AccelerometerSensitivity", 0.5f);
        steeringSensitivity = PlayerPrefsWrapper.GetFloat("SteeringSensitivity", 0.5f);
        joypadSensitivity = PlayerPrefsWrapper.GetFloat("JoypadSensitivity", 0.5f);
        keyboardVerticalSensitivity = keyboardHorizontalSensitivity = steeringSensitivity;

        // control type
        // -------------------------------- //
        string s_controlType = GetControllerType();
        // SetControlType writes the type back to prefs, so a platform default from
        // GetControllerType gets saved at this point.
        SetControlType(s_controlType);
    }
    /// <summary>
    /// Returns the saved control type, or a platform default when none is saved: Steering on
    /// Android and iOS, Keyboard elsewhere. It does not save the default itself.
    /// </summary>
    public static string GetControllerType()
    {
        string s_controlType = PlayerPrefsWrapper.GetString("ControlType", string.Empty);
        if (s_controlType == string.Empty)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                s_controlType = "Steering";
            }
            else
            {
                s_controlType = "Keyboard";
            }
        }
        return s_controlType;
    }
    public void flipControls(bool flag)
    {
        Debug.Log("Fix flipControls");
    }

    /// <summary>
    /// Local positions, and the handbrake scale, of the on-screen controls, captured once in
    /// callStart.
    /// </summary>
    private Vector3 CACHEaccelerateButton;
    private Vector3 CACHEreverseButton;
    private Vector3 CACHEleftButton;
    private Vector3 CACHErightButton;
    private Vector3 CACHEhandbrakeButton;
    private Vector3 CACHEhandbrakeButtonScale;
    private Vector3 CACHEboostButton;
    private Vector3 CACHEaccelerateSlider;
    private Vector3 CACHEnguiStick;
    private Vector3 CACHEnguiSteering;
    private Vector3 CACHEsteeringSlider;

    private float cacheAccelerometerSensitivity;
    private float cacheSteeringSensitivity;

    private bool controlFlip = false;
    private bool autoAccelerate = false;
    private bool m_autoAccelerate = false;

    private float accelerometerSensitivity;
    private float steeringSensitivity;
    private float keyboardHorizontalSensitivity;
    private float keyboardVerticalSensitivity;
    private float joypadSensitivity;

    /// <summary>
    /// Joystick thresholds and gains: stick y above accToRevFactor means forward and below means
    /// reverse, and stick x is multiplied by accToTurnFactor or revToTurnFactor to give steering.
    /// </summary>
    public float accToRevFactor;
    public float accToTurnFactor;
    public float revToTurnFactor;
    /// <summary>
    /// Shared low-pass filter state; both the joystick and accelerometer paths read and overwrite
    /// it, so switching between them starts from the other's last value.
    /// </summary>
    public Vector3 filteredVector;
    public UIImageButton accelerateButton;
    public UIImageButton reverseButton;
    public UIImageButton leftButton;
    public UIImageButton rightButton;
    public UIImageButton handbrakeButton;
    public UIImageButton tilthandbrakeButton;
    public UIImageButton boostButton;
    public UISlider accelerateSlider;
    public UIJoystick nguiStick;
    public UISteering nguiSteering;
    public UISlider steeringSlider;

    /// <summary>
    /// Shared raw inputs that every input path writes and updateCarControl reads each frame.
    /// </summary>
    internal float steerValue;
    internal float forwardValue;
    private float reverseValue;
    private float handbrakeValue;
    private float brakeValue;
    private bool flagOutValue;
    /// <summary>
    /// Throttle scale applied to motor input, kept between 0.1 and 1 by the accelerator up/down
    /// steps and floored at 0.1 by the sensitivity callback.
    /// </summary>
    internal float accValue = 1f;

    /// <summary>
    /// Set by the on-screen controls through the do* methods; while true, keyboard and
    /// accelerometer steering, or keyboard handbrake polling, leave the matching value alone.
    /// </summary>
    private bool someLeftBool;
    private bool someRightBool;
    private bool someForwardBool;
    private bool someReverseBool;
    private bool someHandbrakeBool;

    private float lastOnGroundTime;
    private bool shouldStartGrounfTimer = false;

    private motionsStick[] mStick;

    public float steeringSpeedFactor = 10f;

    /// <summary>
    /// Hides the race timer until Start finds a Free room, and publishes this component as the
    /// static instance; a later Awake replaces it.
    /// </summary>
    void Awake()
    {
        raceTimerButton.SetActive(false);
        instance = this;
    }

    /// <summary>
    /// Loads the drone battery from prefs, defaulting to full, and clamps it to 0..droneMax; a
    /// saved 130 becomes 100 and -5 becomes 0. An empty battery hides the button icon and shows
    /// "0"; otherwise the label shows the whole-number level. lastDroneHealTime is not loaded here,
    /// so it stays at DateTime's default and the first recharge check passes at once.
    /// </summary>
    void Start()
    {
        session = GameSession.instance;

        soccerScene = (Application.loadedLevelName == "SoccerDrift");

        // init drone button label
        UILabelDynamic droneLabel = utiles.findChildByName<UILabelDynamic>(droneButton, "Label");

        float droneValue1 = PlayerPrefsWrapper.GetFloat("DroneBatteryLeft", droneMax);
        string dateS1 = PlayerPrefsWrapper.GetString("DroneLastHealTime");

        readyTimeDrone = droneValue1;

        if (readyTimeDrone > droneMax)
        {
            readyTimeDrone = droneMax;
        }

        if (readyTimeDrone < 0f)
        {
            readyTimeDrone = 0f;
        }

        if (readyTimeDrone <= 0f)
        {
            utiles.enableChildrenByName(droneButton.transform, false, "icon");
            if (droneLabel)
            {
                droneLabel.TextKey = "0";
            }
        }
        else
        {
            if (droneLabel)
            {
                droneLabel.TextKey = mathUtiles.ToInt(readyTimeDrone).ToString();
            }
        }

        // Registers this input through GameData; OnDestroy clears it again.
        GameData.Current.rInput = this;

        // The race timer button is shown only inside a networked room whose RoomType property is
        // "Free".
        if (PhotonNetwork.room != null)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
            {
                string roomType = (string)PhotonNetwork.room.customProperties["RoomType"];
                bool pLap = roomType == "Free" ? true : false;
                if (pLap)
                {
                    raceTimerButton.SetActive(true);
                }
            }
        }

        // accValue starts at 1, so the label reads "100%".
        GUIManager.instance.acceleratePowerLabel.text = (accValue * 100f).ToString("0") + "%";
    }

    /// <summary>
    /// Switches to the wheel scheme when a wheel controller exists and reports connected; otherwise
    /// currentControl is left as it was.
    /// </summary>
    private void InitWheel()
    {
        wheelCtrl = WheelCtrl.instance();
        if (wheelCtrl != null && wheelCtrl.IsConnected())
        {
            currentControl = ControlType.Thrustmaster;
        }
    }

    public WheelCtrl wheelCtrl;
    public RelayMoga rMoga;
    public GameObject droneButton;
    public progressBarGUI ppGuiDrone;
    private DateTime lastDroneHealTime;
    public GameObject add10NosEffect;
    public progressBarGUI acceleratorProgress;
    public Animator mainCamAnim;
    public GameObject raceTimerButton;
    private UITextureDynamic nosIcon;
    private bool playConstantForce;

    void rotateCamera()
    {
        Vector3 relativePoint = new Vector3(0, 0, filteredVector.y);
        session.mainCamera.transform.localEulerAngles = Quaternion.Euler(relativePoint).eulerAngles * 45;
    }

    /// <summary>
    /// Zeroes the camera's local rotation; switchControl calls it so tilt applied under one scheme
    /// does not carry into the next.
    /// </summary>
    void resetCamera()
    {
        session.mainCamera.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Saves the requested type before the gamepad override, so a connected and found RelayMoga
    /// selects Moga for this session while the saved choice stays what the player picked.
    /// Unrecognised strings fall back to Keyboard.
    /// </summary>
    public void SetControlType(string ctString)
    {
        PlayerPrefsWrapper.SetString("ControlType", ctString);

        if (rMoga != null && rMoga.connected && rMoga.mogaFound)
        {
            ctString = "Moga";
        }

        if (ctString == "Keyboard")
        {
            currentControl = ControlType.Keyboard;
        }
        else if (ctString == "Accelerometer")
        {
            currentControl = ControlType.Accelerometer;
        }
        else if (ctString == "Joypad")
        {
            currentControl = ControlType.Joypad;
        }
        else if (ctString == "Joystick")
        {
            currentControl = ControlType.Joystick;
        }
        else if (ctString == "MotionsStick")
        {
            currentControl = ControlType.MotionsStick;
        }
        else if (ctString == "Steering")
        {
            currentControl = ControlType.Steering;
        }
        else if (ctString == "Moga")
        {
            currentControl = ControlType.Moga;
        }
        else
        {
            currentControl = ControlType.Keyboard;
        }

        switchControl(currentControl);
    }

    public float forceValue;
    public float throttleTime;

    void processSlowMo()
    {
        Debug.LogError("=========================== is this used ?????");
    }

    /// <summary>
    /// Runs each frame from Update unless the game is over, even while controls are disabled. In
    /// flight the battery drops by deltaTime times droneDepleteSpeed; once it is at or below zero
    /// it is set to 0 and the drone toggles off. Otherwise it gains one unit when at least 3
    /// seconds of UTC time have passed since the last gain, saving level and time each step, so 0
    /// to 100 takes at least 300 seconds. The bar shows the rounded percentage: 37.6 of 100 shows
    /// 38.
    /// </summary>
    void processDrone()
    {
        if (isDroneEnabled)
        {
            if (readyTimeDrone > 0f)
            {
                readyTimeDrone -= Time.deltaTime * droneDepleteSpeed;
            }
            else
            {
                readyTimeDrone = 0f;
                ToggleDroneMode();
            }
        }
        else
        {
            if (readyTimeDrone < droneMax)
            {
                TimeSpan span = DateTime.UtcNow.Subtract(lastDroneHealTime);
                if (span.TotalSeconds >= 3d)
                {
                    readyTimeDrone++;
                    lastDroneHealTime = DateTime.UtcNow;
                    PlayerPrefsWrapper.SetFloat("DroneBatteryLeft", readyTimeDrone);
                    PlayerPrefsWrapper.SetString("DroneLastHealTime", lastDroneHealTime.ToOADate().ToString());
                }
            }
            else
            {
                readyTimeDrone = droneMax;
            }
        }
        float dprogress = (float)(readyTimeDrone / droneMax) * 100f;
        ppGuiDrone.progress = Mathf.RoundToInt(dprogress);
    }

    void processNos()
    {
        Debug.LogError("================================= is this used ????????????????");
    }

    void processSmoke()
    {
        Debug.LogError("=========================== is this used ????????????????");
    }

    void processEffect()
    {
    }

    /// <summary>
    /// Per-frame order: menu key, drone battery, the enableControls gate, polling of the current
    /// scheme (skipped while the Director view is open unless it is playing), auto-accelerate, then
    /// pushing values to the car and the launch-control check.
    /// </summary>
    void Update()
    {
        // The hardware Menu key presses and clicks the object named "Pause Button" through
        // SendMessage; that object must exist or Find returns null.
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            GameObject.Find("Pause Button").SendMessage("OnPress", true);
            GameObject.Find("Pause Button").SendMessage("OnClick");
        }

        if (!session.isGameOver)
        {
            processDrone();
        }

        if (!enableControls)
        {
            return;
        }

        if (!Director.IsVisible || Director.instance.shouldPlay)
        {
            switch (currentControl)
            {
                case ControlType.Keyboard:
                    getKeyboardInput();
                    break;
                case ControlType.Joystick:
                    getJoystickInput();
                    break;
                case ControlType.Joypad:
                    getJoypadInput();
                    break;
                case ControlType.Accelerometer:
                    getAccelerometerInput();
                    break;
                case ControlType.MotionsStick:
                    getMotionsStickInput();
                    break;
                case ControlType.Steering:
                    getSteeringInput();
                    break;
                case ControlType.Moga:
                    getMogaInput();
                    break;
                case ControlType.Thrustmaster:
                    getThrustmasterInput();
                    break;
                default:
                    Debug.Log("RelayInput::Update() -> Unidentified control type.");
                    break;
            }
        }

        // doAccelerate(bool) overwrites whatever forwardValue the polled scheme set: full throttle
        // while m_autoAccelerate holds, zero while braking, reversing or handbraking has cleared
        // it.
        if (autoAccelerate == true)
        {
            doAccelerate(m_autoAccelerate);
        }

        updateCarControl();
        session.checkForLaunchControl();
    }

    #region BUTTON SWITCH CONTROLS

    /// <summary>
    /// Parameterless wrappers for UI buttons; unlike SetControlType they save nothing to prefs and
    /// ignore the gamepad override.
    /// </summary>
    public void switchToKeyboard()
    {
        switchControl(ControlType.Keyboard);
    }

    public void switchToJoystick()
    {
        switchControl(ControlType.Joystick);
    }

    public void switchToJoypad()
    {
        switchControl(ControlType.Joypad);
    }

    public void switchToAccelerometer()
    {
        switchControl(ControlType.Accelerometer);
    }

    public void switchToSteering()
    {
        switchControl(ControlType.Steering);
    }

    public void switchToMotionsStick()
    {
        switchControl(ControlType.MotionsStick);
    }

    public void switchToMoga()
    {
        switchControl(ControlType.Moga);
    }

    #endregion

    /// <summary>
    /// Resets camera tilt, hides every on-screen control and clears input through
    /// enableAllButtons(false), runs each scheme's disable step, then enables only the chosen one.
    /// The disable order matters: enableAccelerometer(false) turns the normal handbrake button on,
    /// and the following enableSteering(false) hides it again, so for Keyboard it ends hidden.
    /// Thrustmaster and Moga show no on-screen controls.
    /// </summary>
    public void switchControl(ControlType ct)
    {
        resetCamera();

        currentControl = ct;

        enableAllButtons(false);

        enableKeyboard(false);
        enableJoypad(false);
        enableJoystick(false);
        enableAccelerometer(false);
        enableMotionsStick(false);
        enableSteering(false);

        switch (currentControl)
        {
            case ControlType.Keyboard:
                enableKeyboard(true);
                break;
            case ControlType.Thrustmaster:
                enableThrustmaster(true);
                break;
            case ControlType.Joystick:
                enableJoystick(true);
                break;
            case ControlType.Accelerometer:
                enableAccelerometer(true);
                break;
            case ControlType.Joypad:
                enableJoypad(true);
                break;
            case ControlType.MotionsStick:
                enableMotionsStick(true);
                break;
            case ControlType.Steering:
                enableSteering(true);
                break;
            case ControlType.Moga:
                enableMoga(true);
                break;
            default:
                Debug.Log("RelayInput::switchControl() -> Unidentified control type.");
                break;
        }
    }

    void enableThrustmaster(bool flag)
    {
    }

    void enableKeyboard(bool flag)
    {
        //keyboard not have any visual button on screen
    }

    /// <summary>
    /// Joystick scheme: reverse and handbrake buttons plus the virtual stick; the tilt handbrake is
    /// always hidden.
    /// </summary>
    void enableJoystick(bool flag)
    {
        reverseButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(flag);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);

        if (nguiStick == null)
        {
            return;
        }

        nguiStick.gameObject.SetActiveRecursively(flag);
    }

    /// <summary>
    /// The accelerate button appears only when auto-accelerate is off, since Update otherwise
    /// supplies throttle; reverse, left, right and handbrake buttons follow the flag.
    /// </summary>
    void enableJoypad(bool flag)
    {
        if (autoAccelerate == false)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }

        reverseButton.gameObject.SetActiveRecursively(flag);
        leftButton.gameObject.SetActiveRecursively(flag);
        rightButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(flag);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Same as the joypad scheme, but with the steering widget in place of the left and right
    /// buttons.
    /// </summary>
    void enableSteering(bool flag)
    {
        if (autoAccelerate == false)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }

        reverseButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(flag);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);

        if (nguiSteering == null)
        {
            return;
        }

        nguiSteering.gameObject.SetActiveRecursively(flag);
    }

    /// <summary>
    /// Tilt steering swaps handbrake buttons: enabling shows the tilt handbrake and hides the
    /// normal one, and disabling does the opposite, which is why the disable order in switchControl
    /// matters.
    /// </summary>
    void enableAccelerometer(bool flag)
    {
        if (autoAccelerate == false)
        {
            accelerateButton.gameObject.SetActiveRecursively(flag);
        }

        reverseButton.gameObject.SetActiveRecursively(flag);
        tilthandbrakeButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(!flag);
    }

    /// <summary>
    /// Turns the motionsStick components on or off; does nothing until callStart has collected
    /// them.
    /// </summary>
    void enableMotionsStick(bool flag)
    {
        if (mStick == null)
        {
            return;
        }

        foreach (motionsStick ms in mStick)
        {
            ms.enabled = flag;
        }
    }

    void enableMoga(bool flag)
    {
    }

    #region ENABLE ALL BUTTONS

    /// <summary>
    /// Shows or hides every on-screen control at once; the tilt handbrake is hidden in both cases.
    /// Hiding also zeroes the shared input values and some*Bool flags, so a control held at the
    /// moment of a switch does not stay pressed.
    /// </summary>
    public void enableAllButtons(bool flag)
    {
        accelerateButton.gameObject.SetActiveRecursively(flag);
        reverseButton.gameObject.SetActiveRecursively(flag);
        leftButton.gameObject.SetActiveRecursively(flag);
        rightButton.gameObject.SetActiveRecursively(flag);
        handbrakeButton.gameObject.SetActiveRecursively(flag);
        tilthandbrakeButton.gameObject.SetActiveRecursively(false);
        boostButton.gameObject.SetActiveRecursively(flag);

        accelerateSlider.gameObject.SetActiveRecursively(flag);
        steeringSlider.gameObject.SetActiveRecursively(flag);

        nguiStick.gameObject.SetActiveRecursively(flag);
        nguiSteering.gameObject.SetActiveRecursively(flag);

        enableMotionsStick(flag);

        if (!flag)
        {
            //reset these input to zero
            ResetInputVariables();
        }
    }

    private void ResetInputVariables()
    {
        steerValue = 0f;
        forwardValue = 0f;
        reverseValue = 0f;
        handbrakeValue = 0f;
        brakeValue = 0f;

        someLeftBool = false;
        someRightBool = false;
        someForwardBool = false;
        someReverseBool = false;
        someHandbrakeBool = false;
    }

    #endregion

    /// <summary>
    /// With a connected wheel it sets a random force coordinate in -100..100, and in either case
    /// sets playConstantForce so getThrustmasterInput plays a random constant force each frame.
    /// Without a wheel controller the flag is left unchanged.
    /// </summary>
    public void FFB_StartRumble()
    {
        if (wheelCtrl == null)
        {
            return;
        }

        if (wheelCtrl.IsConnected())
        {
            wheelCtrl.dinput.SetForceCoordinate(UnityEngine.Random.Range(-100f, 100f));
        }
        playConstantForce = true;
    }

    /// <summary>
    /// Clears the flag first so the per-frame force stops, then stops the constant force on a
    /// connected wheel.
    /// </summary>
    public void FFB_StopRumble()
    {
        if (wheelCtrl == null)
        {
            return;
        }
        playConstantForce = false;

        if (wheelCtrl.IsConnected())
        {
            wheelCtrl.dinput.StopConstantForce();
        }
    }

    /// <summary>
    /// Reads the wheel once per frame into _input. Brake, steering and accelerator pass straight
    /// through; the left paddle gives full reverse only while the accelerator is at zero, so
    /// accelerator 0.3 with the paddle held gives forward 0.3 and reverse 0. The right paddle is
    /// the handbrake, and any brake, reverse or handbrake suspends auto-accelerate for the frame.
    /// </summary>
    void getThrustmasterInput()
    {
        if (wheelCtrl == null)
        {
            return;
        }

        wheelCtrl.GetInputValue(ref _input);
        brakeValue = _input.brake;
        
        steerValue = _input.steering;
     
        float forWard = 0;

        forwardValue = _input.accelerator;
        reverseValue = _input.paddleLeft ? 1f : 0f;
        if (forwardValue > 0f)
        {
            forWard = forwardValue;
            reverseValue = 0f;
        }

        handbrakeValue = _input.paddleRight ? 1f : 0f;

        // reverse is sometimes haunting me
        if (forwardValue == reverseValue)
        {
            reverseValue = forwardValue = 0;
        }

        if (handbrakeValue > 0f || reverseValue > 0 || brakeValue > 0f)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }


        if (session.carControl != null)
        {
            session.carControl.honkHorn = _input.sp;
        }


        // Wheel buttons become one-shot actions by method name; renaming any of these methods
        // breaks the link without a compile error.
        processAction(_input.flash, "SmokeOn");
        processAction(_input.pit, "EffectOn");
        processAction(_input.scroll, "ToggleSlowMo");
        processAction(_input.radio, "NosOn");

        processAction(_input.water, "ToggleFlag");
        processAction(_input.wiper, "ToggleLights");

        processAction(_input.r3, "changeCamera");
        processAction(_input.l3, "ToggleRecording");

        // Each frame uses a new random integer force from -100 to 99, which gives a rumble.
        if (playConstantForce)
        {
            wheelCtrl.dinput.PlayConstantForce(UnityEngine.Random.Range(-100, 100));
        }

    }

    /// <summary>
    /// Forwards to the recording manager's click handler when one exists.
    /// </summary>
    void ToggleRecording()
    {
        if (EveryplayManager.Instance != null)
        {
            EveryplayManager.Instance.OnClick();
        }

    }

    /// <summary>
    /// Sends Next to the main camera's parent to cycle views, unless RelayMoga reports isPro, which
    /// suppresses it.
    /// </summary>
    void changeCamera()
    {
        bool leverPro = false;

        if (RelayMoga.instance != null)
        {
            leverPro = RelayMoga.instance.isPro;
        }

        if (!leverPro)
        {
            ((GameObject)session.mainCamera.transform.parent.gameObject).SendMessage("Next", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Edge detector keyed by method name: the method is scheduled with Invoke only when the state
    /// goes from released to pressed. For input true, true, false, true over four frames it fires
    /// on the first and fourth. A name seen for the first time is recorded as released, so a button
    /// already held then fires at once.
    /// </summary>
    void processAction(bool incomming, string func)
    {
        if (!buttonBools.ContainsKey(func))
        {
            buttonBools.Add(func, false);
        }

        if (buttonBools[func] != incomming)
        {
            if (buttonBools[func] == false)
            {
                Invoke(func, 0f);
            }

            buttonBools[func] = incomming;
        }
    }

    /// <summary>
    /// Steering runs only when no on-screen left/right is held, and a nonzero gamepad left stick
    /// wins over the keys. Key steering smooths toward -1, 1 or 0 with smoothTime 1 - Lerp(0.9,
    /// 0.99, sensitivity): 0.1 s at 0, 0.055 s at the default 0.5, 0.01 s at 1. steeringSpeed
    /// restarts at zero on every call, so SmoothDamp keeps no velocity between frames.
    /// </summary>
    void getKeyboardInput()
    {
        if (!someLeftBool && !someRightBool)
        {
            if (RelayMoga.instance != null && RelayMoga.instance.leftStickX != 0f)
            {
                steerValue = Mathf.Clamp(RelayMoga.instance.leftStickX, -1f, 1f);
            }
            else
            {
                // get steering value
                float delta = 1.0f - Mathf.Lerp(0.9f, 0.99f, keyboardHorizontalSensitivity);

                float steeringSpeed = 0.0f;
                KeyCode keyLeft = XInput.instance.GetKeyFor("Left");
                KeyCode keyRight = XInput.instance.GetKeyFor("Right");

                if (Input.GetKey(keyLeft))
                {
                    steerValue = Mathf.SmoothDamp(steerValue, -1f, ref steeringSpeed, delta);
                }
                else if (Input.GetKey(keyRight))
                {
                    steerValue = Mathf.SmoothDamp(steerValue, 1f, ref steeringSpeed, delta);
                }
                else
                {
                    steerValue = Mathf.SmoothDamp(steerValue, 0f, ref steeringSpeed, delta);
                }
            }
        }

        // get throttle value
        float throttle = 0f;

        if (RelayMoga.instance != null && RelayMoga.instance.rightStickX != 0f)
        {
            throttle = RelayMoga.instance.rightStickX;
        }
        else
        {
            // Holding Forward or Reverse ramps throttleTime by deltaTime times throttleSpeed up to
            // 1, and the pedal equals it; with throttleSpeed 1, full throttle takes one second.
            // The ramp is shared, so switching straight from Forward to Reverse keeps the level,
            // and releasing both resets it to zero.
            KeyCode keyForward = XInput.instance.GetKeyFor("Forward");
            KeyCode keyReverse = XInput.instance.GetKeyFor("Reverse");

            if (Input.GetKey(keyForward))
            {
                throttleTime += Time.deltaTime * throttleSpeed;
                throttleTime = Mathf.Clamp(throttleTime, 0f, 1f);
                throttle = Mathf.Lerp(0f, 1f, throttleTime);
                forwardValue = throttle;
                reverseValue = 0f;
            }
            else if (Input.GetKey(keyReverse))
            {
                throttleTime += Time.deltaTime * throttleSpeed;
                throttleTime = Mathf.Clamp(throttleTime, 0f, 1f);
                throttle = Mathf.Lerp(0f, 1f, throttleTime);
                forwardValue = 0f;
                reverseValue = throttle;
            }
            else
            {
                throttle = 0f;
                throttleTime = 0f;
                forwardValue = 0f;
                reverseValue = 0f;
            }
        }

        // Also accepts the PC_L1 button, but is skipped while an on-screen handbrake is held so
        // polling does not release it.
        if (!someHandbrakeBool)
        {
            if (Input.GetKey(XInput.instance.GetKeyFor("Handbrake")) || Input.GetButton("PC_L1"))
            {
                handbrakeValue = 1f;
            }
            else
            {
                handbrakeValue = 0f;
            }
        }
        if (Input.GetKey(XInput.instance.GetKeyFor("Brake")))
        {
            brakeValue = 1f;
        }
        else
        {
            brakeValue = 0f;
        }

        if (handbrakeValue > 0f || reverseValue > 0 || brakeValue > 0f)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }

        // Flag toggling fires on key release and is ignored in the SoccerDrift scene.
        if (Input.GetKeyUp(XInput.instance.GetKeyFor("Flag")) && !soccerScene)
        {
            ToggleFlag();
        }

        if (Input.GetKeyUp(XInput.instance.GetKeyFor("Light")))
        {
            ToggleLights();
        }

        if (Input.GetKeyUp(XInput.instance.GetKeyFor("Special")))
        {
            if (SpecialActionGroup.instance != null)
            {
                SpecialActionGroup.instance.FireActiveAction();
            }
        }

        // Without the horn key the horn follows RelayMoga's pressedRight.
        if (Input.GetKey(XInput.instance.GetKeyFor("Horn")))
        {
            if (session.carControl != null)
            {
                session.carControl.honkHorn = true;
            }
        }
        else
        {
            if (session.carControl != null)
            {
                session.carControl.honkHorn = rMoga.pressedRight;
            }
        }
    }

    /// <summary>
    /// Flips the car's flag, and does nothing without a car; also reached by name through
    /// processAction.
    /// </summary>
    public void ToggleFlag()
    {
        if (session.carControl != null)
        {
            session.carControl.flagOut = !session.carControl.flagOut;
        }
    }

    /// <summary>
    /// Flips the car's lights, and does nothing without a car; also reached by name through
    /// processAction.
    /// </summary>
    public void ToggleLights()
    {
        if (session.carControl != null)
        {
            session.carControl.lightsOn = !session.carControl.lightsOn;
        }
    }

    /// <summary>
    /// Floors accValue at 0.1, so 0.05 becomes 0.1; there is no upper clamp here.
    /// </summary>
    private void OnAcceleratorSensitivityChange(float val)
    {
        accValue = val;
        if (accValue < 0.1f)
        {
            accValue = 0.1f;
        }
    }

    /// <summary>
    /// Filters the raw accelerometer with factor 0.5, so each frame moves halfway from the last
    /// filtered value. Steering is filtered x times twice the sensitivity, clamped: at the default
    /// 0.5 a tilt of 0.4 gives 0.4, and at 1.0 a tilt of 0.6 gives 1.2, clamped to 1. Skipped while
    /// on-screen left/right is held.
    /// </summary>
    void getAccelerometerInput()
    {
        Vector3 accellerState = new Vector3(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
        filteredVector = lowPassFilter(accellerState, 0.5f);

        if (!someLeftBool && !someRightBool)
        {
            steerValue = Mathf.Clamp(filteredVector.x * (accelerometerSensitivity * 2f), -1f, 1f);
        }
    }

    float lastZAngle;
    /// <summary>
    /// Rolls the main camera with device tilt. The orientation is fixed to LandscapeLeft, so only
    /// that branch runs. The angle in degrees is clamped to ±30 and eased from last frame's angle
    /// with t = deltaTime, so at 60 fps it covers about a sixtieth of the gap each frame.
    /// </summary>
    void DoGetDeviceRoll()
    {
        float x = Input.acceleration.x;
        float y = Input.acceleration.y;
        float zAngle = 0f;
        float maxAngle = 30f;
        float lerpSpeed = 1f;
        DeviceOrientation bo = DeviceOrientation.LandscapeLeft;

        switch (bo)
        {
            case DeviceOrientation.Portrait:
                zAngle = -Mathf.Atan2(x, -y);
                break;
            case DeviceOrientation.LandscapeLeft:
                zAngle = Mathf.Atan2(-x, y);
                break;
            case DeviceOrientation.LandscapeRight:
                zAngle = Mathf.Atan2(x, y);
                break;
        }

        zAngle *= Mathf.Rad2Deg;
        zAngle = Mathf.Clamp(zAngle, -maxAngle, maxAngle);
        zAngle = Mathf.LerpAngle(lastZAngle, zAngle, lerpSpeed * Time.deltaTime);
        lastZAngle = zAngle;
        Vector3 v = new Vector3(0.0f, 0.0f, zAngle);
        session.mainCamera.transform.localRotation = Quaternion.Euler(v);
    }

    /// <summary>
    /// Stick position is filtered with factor 0.1, so it trails the stick (0.1, 0.19, 0.271 for a
    /// held 1). Above accToRevFactor, y is forward and x times accToTurnFactor is steering, and any
    /// sideways input forces full throttle through doAccelerate(true); with factor 0, y 0.4 and x 0
    /// give forward 0.4, y 0.4 and x 0.2 give forward 1. Below it, |y| is reverse and
    /// revToTurnFactor scales steering; exactly at the threshold everything is released.
    /// </summary>
    void getJoystickInput()
    {
        if (nguiStick == null)
        {
            return;
        }

        filteredVector = lowPassFilter(nguiStick.position, 0.1f);

        if (filteredVector.y > accToRevFactor)
        {
            doReverse(false);
            doAccelerate(filteredVector.y); // no deadzone here

            if (filteredVector.x > 0)
            {
                doTurn(filteredVector.x * accToTurnFactor);
                doAccelerate(true);
            }
            else if (filteredVector.x < 0)
            {
                doTurn(filteredVector.x * accToTurnFactor);
                doAccelerate(true);
            }
            else
            {
                doTurn(filteredVector.x * accToTurnFactor);
            }
        }
        else if (filteredVector.y < accToRevFactor)
        {
            doAccelerate(false);
            doReverse(Mathf.Abs(filteredVector.y));

            if (filteredVector.x > 0)
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
            else if (filteredVector.x < 0)
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
            else
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
        }
        else
        {
            doTurn(0f);
            doAccelerate(false);
            doReverse(false);
        }
    }

    /// <summary>
    /// Only steering is computed here, smoothing toward the on-screen left/right state with the
    /// joypad sensitivity and the keyboard's smoothTime formula; pedals are left to the public do*
    /// methods.
    /// </summary>
    void getJoypadInput()
    {
        float delta = 1.0f - Mathf.Lerp(0.9f, 0.99f, joypadSensitivity);

        float steeringSpeed = 0.0f;

        if (someLeftBool)
        {
            steerValue = Mathf.SmoothDamp(steerValue, -1f, ref steeringSpeed, delta);
        }
        else if (someRightBool)
        {
            steerValue = Mathf.SmoothDamp(steerValue, 1f, ref steeringSpeed, delta);
        }
        else
        {
            steerValue = Mathf.SmoothDamp(steerValue, 0f, ref steeringSpeed, delta);
        }
    }

    /// <summary>
    /// Smooths steering toward the steering widget's x position, using the steering sensitivity.
    /// </summary>
    void getSteeringInput()
    {
        if (nguiSteering == null)
        {
            return;
        }

        float delta = 1.0f - Mathf.Lerp(0.9f, 0.99f, steeringSensitivity);

        float steeringSpeed = 0.0f;

        steerValue = Mathf.SmoothDamp(steerValue, nguiSteering.position.x, ref steeringSpeed, delta);
    }

    /// <summary>
    /// Polls the gamepad only when it is assigned, connected and found. L1 is the handbrake; L2 or
    /// R2 give full reverse or forward, otherwise the right stick's x splits into the two pedals,
    /// so -0.6 gives reverse 0.6 and forward 0. Steering takes the left stick x without smoothing.
    /// </summary>
    void getMogaInput()
    {
        if (rMoga == null)
        {
            return;
        }

        if (!rMoga.connected)
        {
            return;
        }

        if (!rMoga.mogaFound)
        {
            return;
        }

        // L1 Button
        if (rMoga.pressedL1)
        {
            handbrakeValue = 1f;
        }
        else
        {
            handbrakeValue = 0f;
        }

        // L2 Button
        if (rMoga.pressedL2)
        {
            reverseValue = 1f;
        }
        else if (rMoga.rightStickX < 0f)
        {
            reverseValue = rMoga.rightStickX * -1f;
        }
        else
        {
            reverseValue = 0f;
        }
        // R2 Button
        if (rMoga.pressedR2)
        {
            forwardValue = 1f;
        }
        else if (rMoga.rightStickX > 0f)
        {
            forwardValue = rMoga.rightStickX;
        }
        else
        {
            forwardValue = 0f;
        }

        if (session.carControl != null)
        {
            session.carControl.honkHorn = rMoga.pressedRight;
        }

        steerValue = rMoga.leftStickX;
    }

    /// <summary>
    /// Right is checked before Left, so both active steers right; Up and Down only log and leave
    /// the turn flags as they were. Accelerate, Reverse, Boost and Handbrake are checked in that
    /// order, and the first active one is set while the other three are released, so this method
    /// leaves at most one of them on.
    /// </summary>
    void getMotionsStickInput()
    {
        Vector2 forceDirection = new Vector2();

        if (motionsStick.getForceActive("Right", ref forceDirection))
        {
            Debug.Log("Motions Stick Right force: " + forceDirection);
            doTurnLeft(false);
            doTurnRight(true);
        }
        else if (motionsStick.getForceActive("Left", ref forceDirection))
        {
            Debug.Log("Motions Stick Left force: " + forceDirection);
            doTurnRight(false);
            doTurnLeft(true);
        }
        else if (motionsStick.getForceActive("Up", ref forceDirection))
        {
            Debug.Log("Motions Stick Up force: " + forceDirection);
        }
        else if (motionsStick.getForceActive("Down", ref forceDirection))
        {
            Debug.Log("Motions Stick Down force: " + forceDirection);
        }
        else
        {
            doTurnLeft(false);
            doTurnRight(false);
        }

        if (motionsStick.getForceActive("Accelerate", ref forceDirection))
        {
            doReverse(false);
            session.doBoost(false);
            doHandbrake(false);
            doAccelerate(true);
        }
        else if (motionsStick.getForceActive("Reverse", ref forceDirection))
        {
            doAccelerate(false);
            session.doBoost(false);
            doHandbrake(false);
            doReverse(true);
        }
        else if (motionsStick.getForceActive("Boost", ref forceDirection))
        {
            doAccelerate(false);
            doReverse(false);
            doHandbrake(false);
            session.doBoost(true);
        }
        else if (motionsStick.getForceActive("Handbrake", ref forceDirection))
        {
            doAccelerate(false);
            doReverse(false);
            session.doBoost(false);
            doHandbrake(true);
        }
        else
        {
            doAccelerate(false);
            doReverse(false);
            session.doBoost(false);
            doHandbrake(false);
        }
    }

    /// <summary>
    /// Exponential smoothing from the stored filteredVector rather than any argument: per axis,
    /// result = input * factor + previous * (1 - factor). Callers must assign the result back to
    /// filteredVector for it to accumulate.
    /// </summary>
    Vector3 lowPassFilter(Vector3 v3, float filteringFactor)
    {
        Vector3 returnVal = new Vector3(filteredVector.x, filteredVector.y, filteredVector.z);

        returnVal.x = v3.x * filteringFactor + returnVal.x * (1.0f - filteringFactor);
        returnVal.y = v3.y * filteringFactor + returnVal.y * (1.0f - filteringFactor);
        returnVal.z = v3.z * filteringFactor + returnVal.z * (1.0f - filteringFactor);

        return returnVal;
    }

    /// <summary>
    /// Reads stability strength from prefs, defaulting to 1, and applies the toggle;
    /// session.carControl must exist.
    /// </summary>
    public void EnableStability(bool c)
    {
        session.carControl.stableValue = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1f);
        session.carControl.enableStability = c;
    }

    /// <summary>
    /// With stability on and the car airborne, all four inputs are zeroed. Gear flips to -1 when
    /// only reverse is held in a forward gear, and to 1 when only forward is held in gear 0 or
    /// below; both or neither keep it. In forward gear motor = forwardValue * accValue and reverse
    /// acts as brake unless the brake pedal is pressed; reverse gear mirrors this. Gear 1, forward
    /// 0.8 and accValue 0.5 give motor 0.4. In gear 0, motor and brake stay 0.
    /// </summary>
    void updateCarControl()
    {
        if (session.carControl == null)
        {
            return;
        }

        if (session.carControl.enableStability && !session.carControl.isOnGround)
        {
            session.carControl.steerInput = 0f;
            session.carControl.motorInput = 0f;
            session.carControl.brakeInput = 0f;
            session.carControl.handbrakeInput = 0f;
            return;
        }

        float forwardSpeed = Vector3.Dot(session.carControl.rigidbody.velocity, session.carControl.transform.forward);
        float sideSpeed = Vector3.Dot(session.carControl.rigidbody.velocity, session.carControl.transform.right);
        float anglerSpeed = session.carControl.rigidbody.angularVelocity.magnitude;

        forwardSpeed = forwardSpeed * forwardSpeed;
        sideSpeed = sideSpeed * sideSpeed;

        float motor = 0f, brake = 0f;

        if (forwardValue == 0 && reverseValue > 0 && session.carControl.gearInput > 0)
        {
            session.carControl.gearInput = -1;
        }
        else if (forwardValue > 0 && reverseValue == 0 && session.carControl.gearInput <= 0)
        {
            session.carControl.gearInput = 1;
        }

        if (session.carControl.gearInput > 0)
        {
            motor = forwardValue * accValue;

            if (brakeValue == 0f)
            {
                brake = reverseValue;
            }
            else
            {
                brake = brakeValue;
            }
        }
        else if (session.carControl.gearInput < 0)
        {
            motor = reverseValue * accValue;

            if (brakeValue == 0f)
            {
                brake = forwardValue;
            }
            else
            {
                brake = brakeValue;
            }
        }
        
        session.carControl.steerInput = steerValue;
        session.carControl.motorInput = motor;
        session.carControl.brakeInput = brake;
        // Launch control holds the handbrake fully while pressed, overriding the player's
        // handbrake.
        if (session.launchPressed)
        {
            session.carControl.handbrakeInput = 1f;
        }else{
            session.carControl.handbrakeInput = handbrakeValue;
        }
    }

    #region INPUT ACTIONS
    /// <summary>
    /// Analog throttle for the joystick path; unlike the bool overload it leaves the accelerate
    /// slider alone.
    /// </summary>
    public void doAccelerate(float aValue)
    {
        if (aValue > 0f)
        {
            someForwardBool = true;
        }
        else
        {
            someForwardBool = false;
        }

        forwardValue = aValue;
    }

    /// <summary>
    /// Digital throttle, full or zero, mirrored on the accelerate slider, which must be assigned.
    /// </summary>
    public void doAccelerate(bool flag)
    {
        someForwardBool = flag;

        if (flag == true)
        {
            forwardValue = 1f;
        }
        else
        {
            forwardValue = 0f;
        }

        accelerateSlider.sliderValue = forwardValue;
    }

    /// <summary>
    /// Reversing suspends auto-accelerate and releasing restores the user setting; the accelerate
    /// slider is zeroed in both cases.
    /// </summary>
    public void doReverse(float aValue)
    {
        if (aValue > 0f)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }

        if (aValue > 0f)
        {
            someReverseBool = true;
        }
        else
        {
            someReverseBool = false;
        }

        reverseValue = aValue;
        accelerateSlider.sliderValue = 0f;
    }

    public void doReverse(bool flag)
    {
        if (flag)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }

        someReverseBool = flag;

        if (flag == true)
        {
            reverseValue = 1f;
        }
        else
        {
            reverseValue = 0f;
        }

        accelerateSlider.sliderValue = 0f;
    }

    public void doTurnLeft(bool flag)
    {
        someLeftBool = flag;
    }

    /// <summary>
    /// Its sign sets the left/right flags that stop keyboard and accelerometer steering from
    /// overwriting the value, and zero clears both.
    /// </summary>
    public void doTurn(float aValue)
    {
        if (aValue > 0f)
        {
            someLeftBool = false;
            someRightBool = true;
        }
        else if (aValue < 0f)
        {
            someRightBool = false;
            someLeftBool = true;
        }
        else
        {
            someRightBool = false;
            someLeftBool = false;
        }

        steerValue = aValue;
    }

    public void doTurnRight(bool flag)
    {
        someRightBool = flag;
    }

    /// <summary>
    /// Maps a slider value 0..1 to steering -1..1 with (v - 0.5) * 2, so 0.25 gives -0.5 and 0.5
    /// gives 0.
    /// </summary>
    public void doSliderTurn(float aValue)
    {
        float realValue = (aValue - 0.5f) * 2f;

        if (realValue < 0f)
        {
            someLeftBool = true;
        }
        else if (realValue > 0f)
        {
            someRightBool = true;
        }
        else
        {
            someLeftBool = false;
            someRightBool = false;
        }

        steerValue = realValue;
    }

    /// <summary>
    /// Centres the slider and the steering, which also clears both turn flags.
    /// </summary>
    public void doResetSteering()
    {
        steeringSlider.sliderValue = 0.5f;
        doSliderTurn(0.5f);
    }

    /// <summary>
    /// Holding the on-screen handbrake suspends auto-accelerate and stops keyboard handbrake
    /// polling from overriding it.
    /// </summary>
    public void doHandbrake(bool flag)
    {
        if (flag)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }

        someHandbrakeBool = flag;

        if (flag == true)
        {
            handbrakeValue = 1f;
        }
        else
        {
            handbrakeValue = 0f;
        }
    }

    #region ACCELERATOR UP AND DOWN

    /// <summary>
    /// Raises the throttle scale by 0.1 within 0.1..1, so 0.9 becomes 1.0 and 1.0 stays 1.0, then
    /// updates the progress bar and the label ("100%").
    /// </summary>
    void doAccelerateUp()
    {
        accValue = Mathf.Clamp(accValue + 0.1f, 0.1f, 1f);

        if (acceleratorProgress)
        {
            acceleratorProgress.progress = (int)Mathf.Clamp(accValue * 100f, 0f, 100f);
        }

        GUIManager.instance.acceleratePowerLabel.text = (accValue * 100f).ToString("0") + "%";
    }

    /// <summary>
    /// Lowers it by 0.1 with the same bounds; 0.1 stays 0.1 and shows "10%".
    /// </summary>
    void doAccelerateDown()
    {
        accValue = Mathf.Clamp(accValue - 0.1f, 0.1f, 1f);

        if (acceleratorProgress)
        {
            acceleratorProgress.progress = (int)Mathf.Clamp(accValue * 100f, 0f, 100f);
        }

        GUIManager.instance.acceleratePowerLabel.text = (accValue * 100f).ToString("0") + "%";
    }

    #endregion

    #endregion

    #region TRIGGER EFFECTS

    public void ToggleSlowMo()
    {
        Debug.LogError("============================== is this used ");
    }

    public void NosOn()
    {
        Debug.LogError("================== is this used =============== ???");
    }

    public void SmokeOn()
    {
        Debug.LogError("================== is this used =============== ???");
    }

    public void EffectOff()
    {
        Debug.LogError("================== is this used =============== ???");
    }

    public void EffectOn()
    {
    }

    #endregion

    /// <summary>
    /// Spawns from the first BallSpawnPoint found, if there is one.
    /// </summary>
    public void CreateBall()
    {
        Debug.Log("CreateBall clicked");
        var b = FindObjectOfType<BallSpawnPoint>();
        if (b != null)
            b.Spawn();
    }

    /// <summary>
    /// Clears the registration made in Start.
    /// </summary>
    void OnDestroy()
    {
        GameData.Current.rInput = null;
    }

    /// <summary>
    /// Set in Awake.
    /// </summary>
    public static RelayGUIInput instance;

    public GameObject pauseMenu;

    /// <summary>
    /// True while the drone camera is active; flipped only by ToggleDroneMode.
    /// </summary>
    bool isDroneEnabled;
    HoverCem hoverCem;

	/// <summary>
	/// True in the SoccerDrift scene, where the flag key is ignored.
	/// </summary>
	private bool soccerScene = false;

	private GameSession session;

    #region SmallOptions
    /// <summary>
    /// Shows the effect for two seconds of scaled time. Overlapping calls share one object, so an
    /// earlier run hides it early: calls at 0 s and 1.5 s hide it at 2 s.
    /// </summary>
    IEnumerator _ShowAdd10NosEffect()
    {
        add10NosEffect.SetActive(true);
        yield return new WaitForSeconds(2f);
        add10NosEffect.SetActive(false);
       
    }

    public void ShowAdd10NosEffect()
    {
        StartCoroutine(_ShowAdd10NosEffect());
    }
    #endregion
}
