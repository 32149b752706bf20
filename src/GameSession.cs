/*
 * Runs one driving session: it keeps the HUD references and round state, and turns player and
 * network input into GameAction objects. Each action is appended to the actions list and started
 * at once through its Apply coroutine, so the same list can later be saved and played back as a
 * replay. Start calls StartGamePlay, which reads the saved item counts and records a
 * SessionInitializeAction. Update advances CurrentTime, samples car state and tyre health at fixed
 * intervals, and drives the style messages. Most recording methods do nothing while
 * GameManager.IsFullReplay is set, and the recordable property gates the periodic samples.
 * Snapshot and SaveReplay write the collected list to a numbered slot file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public class GameSession : Photon.MonoBehaviour
{
	/// <summary>
	/// Groups a car's position, rotation, linear velocity and angular velocity into one record.
	/// </summary>
	internal class CarState
	{
		internal Vector3 pos;

		internal Quaternion rot;

		internal Vector3 vel;

		internal Vector3 angularVel;
	}

	/// <summary>
	/// switchTo and startGame branch on this value. In both of them the PathMode branch only writes
	/// an error log.
	/// </summary>
	public enum GameMode
	{
		FreeMode,
		TimetrialMode,
		MultiplayerMode,
		PathMode
	}

	/// <summary>
	/// EffectButtonClicked acts only while this is at least effectTankMax. resetEffect sets it back
	/// to effectTankMax.
	/// </summary>
	public float readyTimeEffect = 5f;

	public float effectTankMax = 5f;

	public GameObject axleButton;

	internal string effectToUse;

	public ProgressButton effectsButtonPC;

	public progressBarGUI ppGuiEffectPC;

	public ProgressButton effectsButton;

	public progressBarGUI ppGuiEffect;

	/// <summary>
	/// The number of effects left is availableEffect minus consumedEffect. StartGamePlay sets
	/// availableEffect from the saved purchase count less the saved consumed count, and
	/// RegisterStats adds consumedEffect to the saved consumed total.
	/// </summary>
	public int availableEffect;

	public int consumedEffect;

	internal GameObject preloadedEffect;

	internal GameObject effectIns;

	/// <summary>
	/// SetMyEffect sets this; EffectOff and resetEffect clear it to an empty string.
	/// </summary>
	internal string effectToShow;

	internal bool effectIsOn;

	internal bool effectButtonDisabled;

	internal GameMode gameMode;

	/// <summary>
	/// Awake sets this, so the most recently awakened session is the one static callers reach.
	/// </summary>
	public static GameSession instance;

	public GameObject mainCamera;

	public List<GameSessionPlayer> playerList = new List<GameSessionPlayer>();

	/// <summary>
	/// Set through the PlayerCar property, which also caches the car's components.
	/// </summary>
	private GameObject playerCar;

	internal NetworkBall myBall;

	internal NetworkRigidbody rigidPlayer;

	internal CarControl carControl;

	internal Airborne airTime;

	internal WheelieTime wheelieTime;

	internal DetectDonut detectDonut;

	internal SmokeTrigger smokeTrigger;

	internal DriftCalculator driftCalculator;

	internal AxleSupport axleSupport;

	internal PoliceSiren policeSiren;

	internal CarVanish carVanish;

	internal WallTapper wallTapper;

	internal SkidChange skidChange;

	internal GravityPull gravityPull;

	internal PoliceScannerGUI policeScanner;

	internal CarSettings carSettings;

	internal CarSmoke carSmoke;

	internal CarAnimations carAnim;

	/// <summary>
	/// Prefab name that StartGamePlay falls back to when the "car_body_model" preference is
	/// missing.
	/// </summary>
	internal string defaultCar = "LandCruiser";

	/// <summary>
	/// Update records a CarStateAction for every non-null entry once per recordInterval. InitCar
	/// adds the player's own body here.
	/// </summary>
	public List<NetworkRigidbody> cars = new List<NetworkRigidbody>();

	public List<NetworkBall> allBalls = new List<NetworkBall>();

	public TimedObject styleGui;

	public TimedObject donutGui;

	public TimedObject wheelieGui;

	public CamSmoothLookAtFromPos camLookAt;

	public LookAtTheTarget smLookAt;

	public UIImageButton skipIntroButton;

	public UIImageButton startMultButton;

	internal Transform spawnPosition;

	public float coneSpawnRadius = 50f;

	internal Transform coneSpawnPoint;

	public GameObject timeIcon;

	public GameObject coneIcon;

	internal float deltaTime;

	public bool gameStarted;

	public bool isGameOver;

	internal bool isPrivate;

	public bool isProMode;

	/// <summary>
	/// Reset sets this for each round: 420 for multiplayer with a football controller, 300 for
	/// other multiplayer and for Drift War, and 30 otherwise.
	/// </summary>
	internal float gameTime = 30f;

	internal string gameModeStr;

	/// <summary>
	/// Used to build preference keys such as "tempConeEasyCount" and cone prefab names such as
	/// "ConeEasy". Init maps it to SessionV0.GameDifficulty.
	/// </summary>
	internal string currentDifficulty = "Easy";

	/// <summary>
	/// During a replay, Update resets every NetworkRigidbody each frame while this is 0.
	/// </summary>
	internal float speed = 1f;

	internal ConeSpreeManager coneSpree;

	internal int coneSpreeCount;

	/// <summary>
	/// Session clock in seconds, and the TimeStart of every action. Update advances it only outside
	/// a replay; Reset and StartGamePlay set it to 0.
	/// </summary>
	public float CurrentTime;

	public float raceTimerDistance = 20f;

	internal string carModel;

	internal string playerName;

	/// <summary>
	/// Every action is appended at the end, so the list stays in the order of recording.
	/// ResetActions empties it apart from the car-creation entries that are still live.
	/// </summary>
	[NonSerialized]
	public LinkedList<GameAction> actions = new LinkedList<GameAction>();

	/// <summary>
	/// Period between car samples, and also the length of each CarStateAction, so that consecutive
	/// samples join up end to end.
	/// </summary>
	public float recordInterval = 0.1f;

	private float lastRecordTime;

	private float lastTyreRecordTime;

	/// <summary>
	/// StartGamePlay sets this when a full replay is running. It turns off the clock, the sampling
	/// and several buttons.
	/// </summary>
	internal bool IsReplay;

	internal CarMain carMain;

	/// <summary>
	/// Pools of list nodes for recordBallState and recordCarState to reuse. Nodes are taken from
	/// the end; the capacities only reserve room, and both lists start empty.
	/// </summary>
	private List<LinkedListNode<GameAction>> freeBallActions = new List<LinkedListNode<GameAction>>(1200);

	private List<LinkedListNode<GameAction>> freeCarActions = new List<LinkedListNode<GameAction>>(7200);

	public float nosTankMax = 5f;

	/// <summary>
	/// NosButtonClicked and SmokeButtonClicked both act only while this is true. resetNos sets it
	/// back to true.
	/// </summary>
	internal bool nosIsDone = true;

	internal bool playingAlone = true;

	/// <summary>
	/// AutoRestart counts this down once per second. sendRestartGameRPC lowers it to 3 when it is
	/// higher.
	/// </summary>
	internal int restartCounter = 11;

	public float smokeTankMax = 5f;

	internal bool smokeIsDone = true;

	internal bool statsRegistered;

	/// <summary>
	/// Limits the falcon bonus to once per round; ResetStates clears it.
	/// </summary>
	private bool hasFalconSit;

	/// <summary>
	/// Static, so it is shared by every GameSession and outlives the scene. ResetStates clears it.
	/// </summary>
	public static bool hasTigerHit;

	private int bulbCount;

	/// <summary>
	/// Each last* timer holds the seconds left for the style message of its event. Update counts
	/// them down, and while any of them is above zero the drift, wheelie and air readouts stay
	/// hidden.
	/// </summary>
	private float lastBulbTaken;

	private float lastHatHit;

	private float lastSnowmanHit;

	private float lastEagleSit;

	private float lastTigerHits;

	private float lastDonut;

	private float lastGoalScore;

	internal bool exitProperly;

	internal bool isDriftWar;

	internal bool isMulti;

	/// <summary>
	/// The PlayerCar setter fills this with every LookAtTarget in the scene. LaserOnPlayer,
	/// LaserOnCone and startGame then retarget them.
	/// </summary>
	internal LookAtTarget[] laserLookAtTarget;

	internal LookAtTarget[] allLasers;

	/// <summary>
	/// Reset sets these from Time.realtimeSinceStartup in multiplayer and from Time.time in time
	/// trial.
	/// </summary>
	internal float lastTime;

	internal float startTime;

	internal RelayGUIInput rlInput;

	public UILabel timeLeftLabel;

	private float lastCurrentTime;

	public InteriorSwitch interiorCam;

	public CameraControl cameraControl;

	public UILabel countLabel;

	public UILabel gameOverLabel;

	public UILabel totalTimeLabel;

	/// <summary>
	/// Total round time in seconds.
	/// </summary>
	internal float totalTime;

	public UIImageButton restartSingle;

	internal bool roomStopped;

	internal bool alreadyFixedAndStarted;

	internal bool isRestarting;

	public BoostCamera boostCamera;

	/// <summary>
	/// Seconds between TyreHealthAction samples; it is also the length of each sample.
	/// </summary>
	internal float recordTyreHealthInterval = 1f;

	public UIAnchor rankObject;

	public UIAnchor rankObject2;

	public UIAnchor rankObjectRally;

	public UILabel restartCountdown;

	internal GameObject raceTimer;

	internal float wheelMaxHealth = 1000f;

	internal bool gamePaused;

	public GameObject openReplayButton;

	public GameObject[] timetrialTutorials;

	public GameObject[] footballTutorials;

	public GameObject[] multiTutorials;

	public GameObject[] freeModeTutorials;

	public GameObject[] spectatorTutorials;

	public ProgressButton launchButton;

	internal bool launchPressed;

	private float elapsedLaunch;

	public ProgressButton nosButtonPC;

	public progressBarGUI ppGuiNosPC;

	public ProgressButton nosButton;

	public progressBarGUI ppGuiNos;

	/// <summary>
	/// The number of boosts left is availableNos minus consumedNos. RegisterStats adds consumedNos
	/// to the saved consumed total.
	/// </summary>
	internal int availableNos;

	internal int consumedNos;

	internal bool nosIsUse;

	public GameObject portalButton;

	public progressBarGUI portalProgress;

	public UILabel portalLabel;

	/// <summary>
	/// Milliseconds on the NetworkLobby.ServerTime scale, read from the "portal_last_use"
	/// preference.
	/// </summary>
	internal long lastPortalUseTime;

	/// <summary>
	/// Refill period in seconds; 28800 seconds is 8 hours.
	/// </summary>
	public static int portalRefillTime = 28800;

	internal int mainCarId;

	internal string roomType;

	internal string gameLogicType;

	internal bool isHangout;

	internal bool isFreeMode;

	internal bool isWatcher;

	public UILabel winnerLabel;

	public GameObject resultLikeButton;

	public UIImageButton restartButton;

	internal PhotonPlayer winnerPlayer;

	public ProgressButton sirenButton;

	public ProgressButton slowmoButtonPC;

	public progressBarGUI ppGuiSlowPC;

	public ProgressButton slowmoButton;

	public progressBarGUI ppGuiSlow;

	/// <summary>
	/// toggleSlowMo zeroes slowElapsedTime and slowTimeScale on every switch.
	/// </summary>
	internal float slowElapsedTime;

	internal bool isSlowMo;

	internal float slowTimeScale;

	public ProgressButton smokeButtonPC;

	public ProgressButton smokeButton;

	public progressBarGUI ppGuiSmokePC;

	public progressBarGUI ppGuiSmoke;

	internal int availableSmoke;

	internal int consumedSmoke;

	internal bool smokeInUse;

	internal bool smokeButtonDisabled;

	/// <summary>
	/// Only one cone exists at a time: createCone does nothing while this is set.
	/// </summary>
	internal GameObject nextCone;

	internal pickableObject nextConePickable;

	internal int coneSpawned;

	internal int itemSpawnedCount;

	public GameObject supplyButton;

	public progressBarGUI supplyProgress;

	public UILabel supplyLabel;

	public static int supplyRefillTime = 28800;

	/// <summary>
	/// Milliseconds, read in StartGamePlay from the "supply_last_use" preference and compared
	/// against NetworkLobby.ServerTime in refreshSupply.
	/// </summary>
	internal long lastSupplyUseTime;

	/// <summary>
	/// Starting wheel health captured by InitTyreBurst; ResetTyreBurst writes these values back to
	/// the wheels.
	/// </summary>
	internal float wfl_maxHealth;

	internal float wfr_maxHealth;

	internal float wrl_maxHealth;

	internal float wrr_maxHealth;

	internal bool tyreBurst1;

	internal bool tyreBurst2;

	internal bool tyreBurst3;

	internal bool tyreBurst4;

	public ProgressButton vanishButton;

	/// <summary>
	/// Uses the player's own car id, so rigidPlayer must already be set.
	/// </summary>
	public void ToggleAxle()
	{
		ToggleAxle(rigidPlayer.sessionId);
	}

	/// <summary>
	/// Typical pattern for a one-off event: an action with zero length stamped at CurrentTime,
	/// appended, then started as a coroutine. Appending first puts the action in the record before
	/// its Apply begins.
	/// </summary>
	public void ToggleAxle(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			AxleButtonAction axleButtonAction = new AxleButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(axleButtonAction);
			StartCoroutine(axleButtonAction.Apply(this));
		}
	}

	/// <summary>
	/// Balls record their own samples through this method. Each sample lasts a fixed 0.2 seconds,
	/// independent of recordInterval. A null ball, or a moment when recording is off, records
	/// nothing.
	/// </summary>
	internal void recordBallState(NetworkBall ball)
	{
		if (!(ball == null) && recordable)
		{
			LinkedListNode<GameAction> linkedListNode = null;
			BallStateAction ballStateAction = null;
			if (freeBallActions.Count == 0)
			{
				ballStateAction = new BallStateAction();
				linkedListNode = new LinkedListNode<GameAction>(ballStateAction);
				linkedListNode.Value = ballStateAction;
			}
			else
			{
				// Taking the last node means RemoveAt does not shift the rest of the list.
				int index = freeBallActions.Count - 1;
				linkedListNode = freeBallActions[index];
				ballStateAction = (BallStateAction)linkedListNode.Value;
				freeBallActions.RemoveAt(index);
			}
			ballStateAction.TimeStart = CurrentTime;
			ballStateAction.TimeEnd = ballStateAction.TimeStart + 0.2f;
			ballStateAction.Position = ball.transform.position;
			ballStateAction.Rotation = ball.transform.rotation;
			actions.AddLast(linkedListNode);
		}
	}

	/// <summary>
	/// True only while a round is running and live: not a replay, not game over, already started
	/// and not paused.
	/// </summary>
	private bool recordable
	{
		get
		{
			if (!IsReplay && !isGameOver && gameStarted)
			{
				return !gamePaused;
			}
			return false;
		}
	}

	/// <summary>
	/// Samples one car for the replay: its rigidbody pose and the motor, steer, brake and handbrake
	/// inputs. A sample taken at 3.0 with recordInterval 0.1 covers 3.0 to 3.1, where the next one
	/// starts.
	/// </summary>
	internal void recordCarState(NetworkRigidbody car)
	{
		if (!recordable)
		{
			return;
		}
		// The CarControl is looked up only once and then kept on the body.
		if (car.carControl == null)
		{
			car.carControl = car.GetComponent<CarControl>();
		}
		LinkedListNode<GameAction> linkedListNode = null;
		CarStateAction carStateAction = null;
		if (freeCarActions.Count == 0)
		{
			carStateAction = new CarStateAction();
			linkedListNode = new LinkedListNode<GameAction>(carStateAction);
			linkedListNode.Value = carStateAction;
		}
		else
		{
			int index = freeCarActions.Count - 1;
			linkedListNode = freeCarActions[index];
			carStateAction = (CarStateAction)linkedListNode.Value;
			freeCarActions.RemoveAt(index);
		}
		carStateAction.TimeStart = CurrentTime;
		carStateAction.TimeEnd = carStateAction.TimeStart + recordInterval;
		carStateAction.CarId = car.sessionId;
		carStateAction.Position = car.rigidbody.position;
		carStateAction.Rotation = car.rigidbody.rotation;
		carStateAction.MotorInput = car.carControl.motorInput;
		carStateAction.SteerInput = car.carControl.steerInput;
		carStateAction.BrakeInput = car.carControl.brakeInput;
		carStateAction.HandbrakeInput = car.carControl.handbrakeInput;
		carStateAction.car = car;
		actions.AddLast(linkedListNode);
	}

	/// <summary>
	/// Records that a car with the given id picked up a cone, and applies the pickup at once.
	/// </summary>
	internal void CollectCone(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			CollectConeAction collectConeAction = new CollectConeAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(collectConeAction);
			StartCoroutine(collectConeAction.Apply(this));
		}
	}

	/// <summary>
	/// Returns null during a full replay. Otherwise it returns the action, whose car field
	/// ResetActions later checks to decide whether to keep the entry. The text arguments default to
	/// empty strings.
	/// </summary>
	public CreateCarAction CreateCar(string prefab, int carId, Vector3 pos, Vector3 forward, bool isAI, string playerName = "", string countery = "", string np_area = "", string np_code = "", string np_number = "", string bodyTexture = "", string helmetTexture = "", string flagTexture = "", string textureInfo = "")
	{
		if (GameManager.IsFullReplay)
		{
			return null;
		}
		CreateCarAction createCarAction = new CreateCarAction
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			Prefab = prefab,
			CarId = carId,
			Pos = pos,
			Forward = forward,
			IsAI = isAI,
			PlayerName = playerName,
			Countery = countery,
			NP_Area = np_area,
			NP_Code = np_code,
			NP_Number = np_number,
			BodyTexture = bodyTexture,
			HelmetTexture = helmetTexture,
			FlagTexture = flagTexture,
			TextureInfo = textureInfo
		};
		actions.AddLast(createCarAction);
		StartCoroutine(createCarAction.Apply(this));
		return createCarAction;
	}

	/// <summary>
	/// Records and applies the removal of the car with this id.
	/// </summary>
	internal void DestroyCar(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			DestroyCarAction destroyCarAction = new DestroyCarAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(destroyCarAction);
			StartCoroutine(destroyCarAction.Apply(this));
		}
	}

	/// <summary>
	/// Starts an effect only when the effect tank is full. The remaining check also passes at zero
	/// left, for example with 3 available and 3 consumed. The action lasts effectTankMax divided by
	/// the drain rate plus effectTankMax divided by the refill rate, which is 5 + 5 = 10 seconds
	/// with a tank of 5.
	/// </summary>
	public void EffectButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}
		if (readyTimeEffect >= effectTankMax)
		{
			int remainingEffects = availableEffect - consumedEffect;
			if (remainingEffects >= 0)
			{
				float drainRate = 1f;
				float refillRate = 1f;
				EffectButtonAction effectButtonAction = new EffectButtonAction
				{
					TimeStart = CurrentTime,
					TimeEnd = CurrentTime + effectTankMax / drainRate + effectTankMax / refillRate
				};
				actions.AddLast(effectButtonAction);
				StartCoroutine(effectButtonAction.Apply(this));
			}
		}
	}

	/// <summary>
	/// Ends the current effect. An instance with a ShatterScreen reports a hit on the player's car,
	/// and an instance whose name contains "tnt" or "default" in any letter case shakes the camera.
	/// The instance itself is left in place; resetEffect or the next ShowEffect destroys it.
	/// </summary>
	public void EffectOff()
	{
		if (effectIns != null)
		{
			ShatterScreen shatterScreen = effectIns.GetComponent<ShatterScreen>();
			if (shatterScreen != null)
			{
				shatterScreen.OnCarHit(PlayerCar, rigidPlayer);
			}
			if (effectIns.name.ToLower().Contains("tnt") || effectIns.name.ToLower().Contains("default"))
			{
				boostCamera._ShakeCam(true);
			}
		}
		effectIsOn = false;
		effectToShow = string.Empty;
	}

	/// <summary>
	/// The count itself may go below zero, but the label never shows less than 0.
	/// </summary>
	public void AddEffect(int count)
	{
		availableEffect += count;
		int remainingEffects = availableEffect - consumedEffect;
		if (remainingEffects < 0)
		{
			remainingEffects = 0;
		}
		effectsButton.SetLabel(remainingEffects.ToString());
	}

	internal void SetMyEffect(string effect)
	{
		effectToShow = effect;
	}

	/// <summary>
	/// Puts a copy of the named child of the "preloadedEffect" object at the current cone. That
	/// holder object is looked up once and then cached. Nothing happens without a cone. Any
	/// previous instance is destroyed first, so only one effect shows at a time. Exceptions are
	/// logged, not rethrown.
	/// </summary>
	internal void ShowEffect(string effect)
	{
		try
		{
			if (!(nextCone == null))
			{
				if (preloadedEffect == null)
				{
					preloadedEffect = GameObject.Find("preloadedEffect");
					if (preloadedEffect == null)
					{
						Debug.LogError("Can not find preloadedEffect object");
						return;
					}
				}
				GameObject effectTemplate = utiles.findChildByName(preloadedEffect, effect);
				if (effectTemplate == null)
				{
					Debug.LogError("Can not find effect object : + " + effect);
				}
				else
				{
					if (effectIns != null)
					{
						UnityEngine.Object.Destroy(effectIns);
					}
					effectIns = (GameObject)UnityEngine.Object.Instantiate(effectTemplate);
					effectIns.SetActive(true);
					effectIns.transform.position = nextCone.transform.position;
					if (nextConePickable != null)
					{
						// Gives the cone's pickable a link to the shatter effect, so that picking
						// up the cone can trigger it.
						nextConePickable.shatterEffect = effectIns.GetComponent<ShatterScreen>();
					}
					LookAtTheTarget effectLookAt = effectIns.GetComponent<LookAtTheTarget>();
					if ((bool)effectLookAt)
					{
						effectLookAt.target = camLookAt.transform;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Disables the effect button and empties its progress bar.
	/// </summary>
	internal void disableEffectButton()
	{
		effectButtonDisabled = true;
		effectsButton.MakeDisabled();
		ppGuiEffect.progress = 0;
	}

	/// <summary>
	/// Hides the PC button. The label shows availableEffect as it stands, without subtracting the
	/// consumed count.
	/// </summary>
	internal void effectInit()
	{
		effectsButtonPC.gameObject.SetActive(false);
		if (availableEffect <= 0)
		{
			effectsButton.MakeDisabled();
			effectsButton.SetLabel("0");
		}
		else
		{
			effectsButton.MakeEnabled();
			effectsButton.SetLabel(availableEffect.ToString());
		}
	}

	/// <summary>
	/// Refilling readyTimeEffect to effectTankMax lets the next EffectButtonClicked pass its
	/// full-tank check.
	/// </summary>
	internal void resetEffect()
	{
		effectIsOn = false;
		effectsButton.MakeEnabled();
		ppGuiEffect.progress = 100;
		if (effectIns != null)
		{
			UnityEngine.Object.Destroy(effectIns);
		}
		effectToShow = string.Empty;
		readyTimeEffect = effectTankMax;
	}

	/// <summary>
	/// Records opening the window for the player's own car, taking the id from rigidPlayer.
	/// </summary>
	internal void FreeWillyOpenWindow(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			FreeWillyWindowAction freeWillyWindowAction = new FreeWillyWindowAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = rigidPlayer.sessionId,
				Open = true
			};
			actions.AddLast(freeWillyWindowAction);
			StartCoroutine(freeWillyWindowAction.Apply(this));
		}
	}

	/// <summary>
	/// Same as the open call but without setting Open, which is how the two are told apart.
	/// </summary>
	internal void FreeWillyCloseWindow(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			FreeWillyWindowAction freeWillyWindowAction = new FreeWillyWindowAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = rigidPlayer.sessionId
			};
			actions.AddLast(freeWillyWindowAction);
			StartCoroutine(freeWillyWindowAction.Apply(this));
		}
	}

	/// <summary>
	/// Setting a car caches its components. Helpers the session depends on are added when they are
	/// missing. Optional ones, such as AxleSupport, PoliceSiren, CarVanish and CarSettings, may
	/// stay null, and checkButtons relies on that. Assigning null clears only the field; the cached
	/// components stay.
	/// </summary>
	public GameObject PlayerCar
	{
		get
		{
			return playerCar;
		}
		set
		{
			playerCar = value;
			if (!(playerCar == null))
			{
				rigidPlayer = playerCar.GetComponent<NetworkRigidbody>();
				carControl = playerCar.GetComponent<CarControl>();
				airTime = playerCar.GetComponent<Airborne>();
				if (airTime == null)
				{
					airTime = playerCar.AddComponent<Airborne>();
				}
				wheelieTime = playerCar.GetComponent<WheelieTime>();
				if (wheelieTime == null)
				{
					wheelieTime = playerCar.AddComponent<WheelieTime>();
				}
				detectDonut = playerCar.GetComponent<DetectDonut>();
				if (detectDonut == null)
				{
					detectDonut = playerCar.AddComponent<DetectDonut>();
				}
				smokeTrigger = playerCar.GetComponent<SmokeTrigger>();
				if (smokeTrigger == null)
				{
					smokeTrigger = playerCar.AddComponent<SmokeTrigger>();
				}
				policeScanner = playerCar.GetComponentInChildren<PoliceScannerGUI>();
				axleSupport = playerCar.GetComponent<AxleSupport>();
				policeSiren = playerCar.GetComponent<PoliceSiren>();
				carVanish = playerCar.GetComponent<CarVanish>();
				driftCalculator = playerCar.GetComponent<DriftCalculator>();
				if (driftCalculator == null)
				{
					driftCalculator = playerCar.AddComponent<DriftCalculator>();
				}
				gravityPull = playerCar.GetComponent<GravityPull>();
				if (gravityPull == null)
				{
					gravityPull = playerCar.AddComponent<GravityPull>();
				}
				skidChange = playerCar.GetComponent<SkidChange>();
				if (skidChange == null)
				{
					skidChange = playerCar.AddComponent<SkidChange>();
				}
				wallTapper = playerCar.GetComponent<WallTapper>();
				if (wallTapper == null)
				{
					wallTapper = playerCar.AddComponent<WallTapper>();
				}
				playerCar.AddComponent<FlameCreator>();
				// DriftBehaviour is attached only when the stored preference is exactly "true".
				string driftBehaviour = PlayerPrefsWrapper.GetString("DriftBehaviour");
				if (driftBehaviour == "true")
				{
					playerCar.AddComponent<DriftBehaviour>();
				}
				carSettings = playerCar.GetComponent<CarSettings>();
				carSmoke = playerCar.GetComponent<CarSmoke>();
				if (carSmoke == null)
				{
					carSmoke = playerCar.AddComponent<CarSmoke>();
				}
				carAnim = playerCar.GetComponentInChildren<CarAnimations>();
				if ((bool)carAnim)
				{
					carAnim.StartAnimation();
				}
				// In a replay, the Doppler effect is turned off on every audio source of the car.
				if (IsReplay)
				{
					AudioSource[] audioSources = playerCar.GetComponentsInChildren<AudioSource>();
					foreach (AudioSource audioSource in audioSources)
					{
						audioSource.dopplerLevel = 0f;
					}
				}
				utiles.ExecludeFromBlur(playerCar);
				// The NOS kit appears only if availableNos is already positive when the car is
				// assigned. Copying the prefab's local transform places the kit under the
				// "nostank" mount as it was authored.
				if (availableNos > 0)
				{
					GameObject nosTankMount = utiles.findChildByName(playerCar, "nostank");
					if (nosTankMount != null)
					{
						GameObject nosKitPrefab = Resources.Load("NOS_kit") as GameObject;
						if (nosKitPrefab != null)
						{
							GameObject nosKit = UnityEngine.Object.Instantiate(nosKitPrefab) as GameObject;
							nosKit.transform.parent = nosTankMount.transform;
							nosKit.transform.localPosition = nosKitPrefab.transform.localPosition;
							nosKit.transform.localScale = nosKitPrefab.transform.localScale;
							nosKit.transform.localRotation = nosKitPrefab.transform.localRotation;
							utiles.ExecludeFromBlur(nosTankMount);
						}
					}
				}
				Lights lights = playerCar.GetComponent<Lights>();
				if (lights == null)
				{
					lights = playerCar.AddComponent<Lights>();
				}
				// Every LookAtTarget in the scene starts out aimed at the new car.
				laserLookAtTarget = UnityEngine.Object.FindObjectsOfType<LookAtTarget>();
				foreach (LookAtTarget lookAtTarget in laserLookAtTarget)
				{
					lookAtTarget.target = PlayerCar.transform;
				}
			}
		}
	}

	/// <summary>
	/// Time.timeScale is global and survives scene loads, so it is set back to 1 here along with
	/// the director scale.
	/// </summary>
	private void Awake()
	{
		instance = this;
		Time.timeScale = 1f;
		Settings.DirectorTimeScale = 1f;
		rlInput = GetComponent<RelayGUIInput>();
		carMain = GetComponent<CarMain>();
	}

	private void Start()
	{
		StartGamePlay();
	}

	/// <summary>
	/// Enables the initializer for the chosen mode. The intro-skip and multiplayer start buttons
	/// appear only outside a replay, and only the master client runs the multiplayer pre-start.
	/// </summary>
	internal void switchTo(GameMode gm)
	{
		switch (gm)
		{
		case GameMode.FreeMode:
			InitializeFreeMode.instance.enabled = true;
			skipIntroButton.gameObject.SetActive(!IsReplay);
			startMultButton.gameObject.SetActive(false);
			break;
		case GameMode.TimetrialMode:
			InitializeTimeTrialMode.instance.enabled = true;
			skipIntroButton.gameObject.SetActive(!IsReplay);
			startMultButton.gameObject.SetActive(false);
			break;
		case GameMode.PathMode:
			Debug.LogError("============================= ?????");
			break;
		case GameMode.MultiplayerMode:
			InitializeMultiplayerTimeTrialMode.instance.enabled = true;
			skipIntroButton.gameObject.SetActive(false);
			startMultButton.gameObject.SetActive(!IsReplay);
			if (PhotonNetwork.isMasterClient)
			{
				InitializeMultiplayerTimeTrialMode.instance.PreStartMultiplayerMode();
			}
			break;
		default:
			Debug.LogError("unknown mode " + gm);
			break;
		}
	}

	/// <summary>
	/// Runs once per round, because statsRegistered is cleared only by Reset. Watchers skip the
	/// counters but still finish and upload the session. A consumed total is saved only if it does
	/// not exceed the purchased amount. For example, with 10 NOS bought, 7 saved and 2 used, 9 is
	/// saved; using 4 instead would give 11, and nothing is written.
	/// </summary>
	internal void RegisterStats()
	{
		if (statsRegistered)
		{
			return;
		}
		if (!isWatcher)
		{
			if (gameMode == GameMode.MultiplayerMode)
			{
				GameData.Current.ConeMultiCount += rigidPlayer.ConeCollected;
			}
			if (gameMode == GameMode.TimetrialMode)
			{
				// For example "ConeHardCount", stored under the "temp" prefix.
				string key = "Cone" + currentDifficulty + "Count";
				int savedConeCount = PlayerPrefsWrapper.GetInt("temp" + key, 0);
				PlayerPrefsWrapper.SetInt("temp" + key, savedConeCount + rigidPlayer.ConeCollected);
			}
			int purchasedNos = PlayerPrefsWrapper.GetInt("NOS", 0);
			int savedConsumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos", 0);
			int consumedNosTotal = savedConsumedNos + consumedNos;
			if (consumedNosTotal <= purchasedNos)
			{
				PlayerPrefsWrapper.SetInt("ConsumedNos", consumedNosTotal);
			}
			int purchasedSmoke = PlayerPrefsWrapper.GetInt("SMOKE", 0);
			int savedConsumedSmoke = PlayerPrefsWrapper.GetInt("ConsumedSmoke", 0);
			int consumedSmokeTotal = savedConsumedSmoke + consumedSmoke;
			if (consumedSmokeTotal <= purchasedSmoke)
			{
				PlayerPrefsWrapper.SetInt("ConsumedSmoke", consumedSmokeTotal);
			}
			int purchasedEffects = PlayerPrefsWrapper.GetInt("EFFECT", 0);
			int savedConsumedEffects = PlayerPrefsWrapper.GetInt("ConsumedEffect", 0);
			int consumedEffectsTotal = savedConsumedEffects + consumedEffect;
			if (consumedEffectsTotal <= purchasedEffects)
			{
				PlayerPrefsWrapper.SetInt("ConsumedEffect", consumedEffectsTotal);
			}
		}
		statsRegistered = true;
		GameData.SessionFinished();
		GameData.Upload(null, null);
	}

	/// <summary>
	/// Must run after PlayerCar is set, because it reads the cached components. A car with axle
	/// support has its button shown and ToggleAxle recorded once here.
	/// </summary>
	internal void checkButtons()
	{
		if (axleSupport != null)
		{
			axleButton.SetActive(true);
			ToggleAxle();
		}
		else
		{
			axleButton.SetActive(false);
		}
		sirenButton.gameObject.SetActive(policeSiren != null);
		vanishButton.gameObject.SetActive(carVanish != null);
	}

	/// <summary>
	/// Adds up GetMemSize over every recorded action and divides the sum by 1024.
	/// </summary>
	public float GetMemSize()
	{
		float totalSize = 0f;
		LinkedListNode<GameAction> linkedListNode = actions.First;
		while (linkedListNode != null)
		{
			GameAction action = linkedListNode.Value;
			totalSize += action.GetMemSize();
			linkedListNode = linkedListNode.Next;
		}
		return totalSize / 1024f;
	}

	/// <summary>
	/// Shows the goal message and holds it for 4 seconds against the continuous readouts.
	/// </summary>
	public void ShowStyleGuiForGoal()
	{
		if (!isGameOver)
		{
			Debug.Log("ShowStyleGuiForGoal");
			styleGui.Set("x 1", "goalscore", false, false);
			lastGoalScore = 4f;
		}
	}

	/// <summary>
	/// Shows the donut's total rotation, such as "x2", for 2 seconds.
	/// </summary>
	public void didDonut()
	{
		if (!isGameOver)
		{
			Debug.Log("Donut!");
			GameData.Donut();
			styleGui.Set("x" + detectDonut.totalRotation, "car360", false, false);
			lastDonut = 2f;
		}
	}

	/// <summary>
	/// Counts once per round; later calls do nothing until ResetStates.
	/// </summary>
	public void EagleSits()
	{
		if (!isGameOver && !hasFalconSit)
		{
			Debug.Log("Eagle Sits!");
			hasFalconSit = true;
			GameData.FalconSitsOnCarHood();
			styleGui.Set("x 1", "eaglesits", false, false);
			lastEagleSit = 4f;
		}
	}

	/// <summary>
	/// Uses the static flag, so it counts at most once until ResetStates runs.
	/// </summary>
	public void TigerHit()
	{
		if (!isGameOver && !hasTigerHit)
		{
			Debug.Log("TigerHit!");
			hasTigerHit = true;
			GameData.TigerHits();
			styleGui.Set("x 1", "tigerhits", false, false);
			lastTigerHits = 4f;
		}
	}

	/// <summary>
	/// Counts only in multiplayer. It raises the given player's hat count, shows it, and sends
	/// IHitHat with the new count to every client.
	/// </summary>
	public void hitHat(NetworkRigidbody player)
	{
		if (!isGameOver && NetworkLobby.IsMultiplayer())
		{
			Debug.Log("Hats Off!");
			player.HatsOff++;
			GameData.HatsOff();
			styleGui.Set("x" + player.HatsOff, "hithat", false, false);
			lastHatHit = 2f;
			if (NetworkLobby.IsMultiplayer())
			{
				Debug.Log("hat hit");
				photonView.RPC("IHitHat", PhotonTargets.All, PhotonNetwork.player, player.HatsOff);
			}
		}
	}

	/// <summary>
	/// Counts only in multiplayer and only for the local player's own body.
	/// </summary>
	public void bustedSnowman(NetworkRigidbody player)
	{
		if (!isGameOver && NetworkLobby.IsMultiplayer() && !(player != rigidPlayer))
		{
			player.SnowmanBusted++;
			GameData.SnowManBursted();
			styleGui.Set("x" + player.SnowmanBusted, "snowman", false, false);
			lastSnowmanHit = 2f;
		}
	}

	/// <summary>
	/// The bulb is always counted outside game over, but the message appears only when the player
	/// is not drifting, so it does not cover a drift readout.
	/// </summary>
	public void HitBulb()
	{
		if (!isGameOver)
		{
			bulbCount++;
			GameData.BulbBurst();
			if (driftCalculator.skidTime <= 0f)
			{
				styleGui.Set("x" + bulbCount, "bulbburst", false, false);
				lastBulbTaken = 2f;
			}
		}
	}

	/// <summary>
	/// Clears the once-per-round flags, the bulb count and every style timer.
	/// </summary>
	internal void ResetStates()
	{
		hasFalconSit = false;
		hasTigerHit = false;
		bulbCount = 0;
		lastHatHit = 0f;
		lastBulbTaken = 0f;
		lastSnowmanHit = 0f;
		lastEagleSit = 0f;
		lastTigerHits = 0f;
		lastDonut = 0f;
		lastGoalScore = 0f;
	}

	/// <summary>
	/// In a replay the clock and the recording stop. Outside a replay, the style HUD part runs only
	/// when this object has a Rigidbody, and it needs the wheelie and air helpers that the
	/// PlayerCar setter adds.
	/// </summary>
	private void Update()
	{
		if (IsReplay)
		{
			if (speed == 0f)
			{
				for (int i = 0; i < NetworkRigidbody.all.Count; i++)
				{
					NetworkRigidbody networkRigidbody = NetworkRigidbody.all[i];
					networkRigidbody.Reset(false);
				}
			}
			return;
		}
		// deltaTime is how far the clock moved since the previous frame, clamped to 0..1. A long
		// stall therefore counts as at most one second.
		CurrentTime += Time.deltaTime;
		deltaTime = Mathf.Clamp01(CurrentTime - lastCurrentTime);
		lastCurrentTime = CurrentTime;
		// Samples every car each recordInterval and the tyres each recordTyreHealthInterval for the
		// replay (balls sample themselves); a clock set back by a new round starts again.
		if (CurrentTime < lastRecordTime || CurrentTime - lastRecordTime >= recordInterval)
		{
			lastRecordTime = CurrentTime;
			foreach (NetworkRigidbody car in cars)
				if (car != null)
					recordCarState(car);
		}
		if (CurrentTime < lastTyreRecordTime || CurrentTime - lastTyreRecordTime >= recordTyreHealthInterval)
		{
			lastTyreRecordTime = CurrentTime;
			recordTyreHealth();
		}
		if (!(rigidbody == null))
		{
			if (lastDonut > 0f)
			{
				lastDonut -= Time.deltaTime;
			}
			if (lastBulbTaken > 0f)
			{
				lastBulbTaken -= Time.deltaTime;
			}
			if (lastHatHit > 0f)
			{
				lastHatHit -= Time.deltaTime;
			}
			if (lastSnowmanHit > 0f)
			{
				lastSnowmanHit -= Time.deltaTime;
			}
			if (lastEagleSit > 0f)
			{
				lastEagleSit -= Time.deltaTime;
			}
			if (lastTigerHits > 0f)
			{
				lastTigerHits -= Time.deltaTime;
			}
			if (lastGoalScore > 0f)
			{
				lastGoalScore -= Time.deltaTime;
			}
			// While the car is side-wheeling or airborne, the event messages are cut short so that
			// the continuous readouts show.
			if (wheelieTime.currentSideWheelieTime > 0f || airTime.currentAirTime > 0f)
			{
				lastBulbTaken = 0f;
				lastHatHit = 0f;
				lastSnowmanHit = 0f;
				lastEagleSit = 0f;
				lastTigerHits = 0f;
				lastDonut = 0f;
				lastGoalScore = 0f;
			}
			// A continuous readout appears only off the dunes, with no event message running and
			// the race HUD hidden. The first active one wins, in this order: drift, wall, front
			// wheelie, rear wheelie, side wheelie, air. "{0:0.0}" shows one decimal place, so
			// 2.345 is shown as "2.3".
			if (!RelayGUIInput.instance.onDunes && (bool)styleGui && lastBulbTaken <= 0f && lastHatHit <= 0f && lastSnowmanHit <= 0f && lastEagleSit <= 0f && lastDonut <= 0f && lastTigerHits <= 0f && lastGoalScore <= 0f && !RaceManager.HudIsVisible)
			{
				if ((bool)driftCalculator && driftCalculator.skidTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", driftCalculator.skidTime), "drifting2", true, true);
				}
				else if ((bool)wallTapper && wallTapper.currentTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", wallTapper.currentTime), "carrise", true, true);
				}
				else if ((bool)wheelieTime && wheelieTime.currentFrontWheelieTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", wheelieTime.currentFrontWheelieTime), "carrise", true, true);
				}
				else if ((bool)wheelieTime && wheelieTime.currentRearWheelieTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", wheelieTime.currentRearWheelieTime), "carrise", true, true);
				}
				else if ((bool)wheelieTime && wheelieTime.currentSideWheelieTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", wheelieTime.currentSideWheelieTime), "carside", true, true);
				}
				else if ((bool)airTime && airTime.currentAirTime > 0f)
				{
					styleGui.Set(string.Format("{0:0.0}", airTime.currentAirTime), "carair", true, true);
				}
			}
		}
	}

	/// <summary>
	/// Builds a new GameSessionData from the current session on every read.
	/// </summary>
	public GameSessionData Snapshot
	{
		get
		{
			GameSessionData gameSessionData = new GameSessionData();
			gameSessionData.FillFrom(this);
			return gameSessionData;
		}
	}

	/// <summary>
	/// Removes the XP handler from GameData.Current, drops the banner ad in free mode unless the
	/// session ended through exitProperly, and resets the global time scale to 1.
	/// </summary>
	private void OnDestroy()
	{
		GameData.Current.OnAddXP -= onXPAdded;
		if (isFreeMode && !exitProperly)
		{
			AdManager.DestroyBannerAd();
		}
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Editor aid. It finds "coneSpawnPoint" by name once, then draws a downward ray and the square
	/// that getRandomConePos samples from. With a radius of 50 the square is 100 by 100.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (coneSpawnPoint == null)
		{
			GameObject spawnPointObject = GameObject.Find("coneSpawnPoint");
			if ((bool)spawnPointObject)
			{
				coneSpawnPoint = spawnPointObject.transform;
			}
		}
		if (!(coneSpawnPoint == null))
		{
			Gizmos.color = Color.green;
			Gizmos.DrawRay(coneSpawnPoint.position, coneSpawnPoint.TransformDirection(Vector3.down));
			Vector3 rightExtent = Vector3.right * coneSpawnRadius;
			Vector3 forwardExtent = Vector3.forward * coneSpawnRadius;
			Vector3 backLeft = coneSpawnPoint.position - rightExtent - forwardExtent;
			Vector3 frontLeft = coneSpawnPoint.position - rightExtent + forwardExtent;
			Vector3 frontRight = coneSpawnPoint.position + rightExtent + forwardExtent;
			Vector3 backRight = coneSpawnPoint.position + rightExtent - forwardExtent;
			Gizmos.color = Color.red;
			Gizmos.DrawLine(backLeft, frontLeft);
			Gizmos.DrawLine(frontLeft, frontRight);
			Gizmos.DrawLine(frontRight, backRight);
			Gizmos.DrawLine(backRight, backLeft);
		}
	}

	/// <summary>
	/// Thin static wrapper over the global Time.timeScale.
	/// </summary>
	public static float timeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			Time.timeScale = value;
		}
	}

	/// <summary>
	/// Looks only at direct children, because enumerating a Transform yields its immediate
	/// children. It switches the first child named "StartMarker" on or off with its subtree and
	/// returns it, or returns null when there is none.
	/// </summary>
	internal GameObject setMarker(GameObject pathObject, bool active)
	{
		GameObject startMarker = null;
		foreach (Transform child in pathObject.transform)
		{
			if (child.gameObject.name == "StartMarker")
			{
				startMarker = child.gameObject;
				break;
			}
		}
		if (startMarker != null)
		{
			startMarker.SetActiveRecursively(active);
		}
		return startMarker;
	}

	/// <summary>
	/// Chooses at most one tutorial to show before the fly-by, and marks each one in preferences so
	/// it shows only once. The Easy tutorial is chosen on the first run whatever the difficulty;
	/// the Medium and Hard ones come only after it. Drift War overrides all of these with its own.
	/// </summary>
	internal void InitCameraFlyBy()
	{
		PlayMakerProxy playMaker = PlayMakerProxy.Instance;
		if (playMaker == null)
		{
			return;
		}
		if (gameLogicType == "time ")
		{
			if (timetrialTutorials.Length > 0)
			{
				int easyTutorialShown = PlayerPrefsWrapper.GetInt("TutorialEasy", 0);
				int mediumTutorialShown = PlayerPrefsWrapper.GetInt("TutorialMedium", 0);
				int hardTutorialShown = PlayerPrefsWrapper.GetInt("TutorialHard", 0);
				int warsTutorialShown = PlayerPrefsWrapper.GetInt("TutorialWars", 0);
				if (!isDriftWar && easyTutorialShown != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialEasy", 1);
					// Indexes 1 to 3 are read with only a non-empty check, so this array needs
					// four entries.
					playMaker.tutorialObject = timetrialTutorials[0];
				}
				else if (!isDriftWar && currentDifficulty == "Medium" && mediumTutorialShown != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialMedium", 1);
					playMaker.tutorialObject = timetrialTutorials[1];
				}
				else if (!isDriftWar && currentDifficulty == "Hard" && hardTutorialShown != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialHard", 1);
					playMaker.tutorialObject = timetrialTutorials[2];
				}
				if (isDriftWar && warsTutorialShown != 1)
				{
					PlayerPrefsWrapper.SetInt("TutorialWars", 1);
					playMaker.tutorialObject = timetrialTutorials[3];
				}
			}
		}
		else if (gameLogicType == "free" && freeModeTutorials.Length > 0)
		{
			int freeTutorialShown = PlayerPrefsWrapper.GetInt("TutorialFree", 0);
			if (freeTutorialShown != 1)
			{
				PlayerPrefsWrapper.SetInt("TutorialFree", 1);
				playMaker.tutorialObject = freeModeTutorials[UnityEngine.Random.Range(0, freeModeTutorials.Length)];
			}
		}
		if (carAnim != null)
		{
			playMaker.AnimationObject = carAnim.gameObject;
		}
		playMaker.StartFlyBy();
	}

	/// <summary>
	/// Aims every laser at the player for 4 seconds, then back at the cone. CancelInvoke restarts
	/// the 4 seconds on each call.
	/// </summary>
	public void LaserOnPlayer()
	{
		foreach (LookAtTarget lookAtTarget in laserLookAtTarget)
		{
			if (lookAtTarget != null)
			{
				lookAtTarget.target = playerCar.transform;
			}
		}
		CancelInvoke("LaserOnCone");
		Invoke("LaserOnCone", 4f);
	}

	/// <summary>
	/// Does nothing without a cone.
	/// </summary>
	public void LaserOnCone()
	{
		if (!(nextCone == null) && laserLookAtTarget != null)
		{
			foreach (LookAtTarget lookAtTarget in laserLookAtTarget)
			{
				lookAtTarget.target = nextCone.transform;
			}
		}
	}

	/// <summary>
	/// Shows the XP gain and hides it 1.5 seconds later. Sessions in private rooms skip the
	/// display. data must hold a boxed int.
	/// </summary>
	internal void onXPAdded(object sender, object data)
	{
		// Unity's overloaded == makes a destroyed component compare equal to null.
		if (this == null)
		{
			Debug.LogError("this is null");
			GameData.Current.OnAddXP += onXPAdded;
			return;
		}
		GUIManager guiManager = GUIManager.instance;
		if (guiManager == null)
		{
			Debug.LogError("GUIManager is null");
			return;
		}
		if (guiManager.xpAnimation == null)
		{
			Debug.LogError("XpAnimation is null");
			return;
		}
		if (!isPrivate)
		{
			guiManager.xpAnimation.SetActive(true);
			// Stopping by name works because the coroutine is started by name, so each new gain
			// restarts the 1.5 seconds.
			StopCoroutine("disableXpAnimation");
			StartCoroutine("disableXpAnimation", guiManager);
			UILabel xpCountLabel = utiles.findChildByName<UILabel>(guiManager.xpAnimation, "Xpcount");
			if (xpCountLabel != null)
			{
				xpCountLabel.text = ((int)data).ToString() + "XP";
			}
		}
	}

	private IEnumerator disableXpAnimation(GUIManager gm)
	{
		yield return new WaitForSeconds(1.5f);
		gm.xpAnimation.SetActive(false);
	}

	/// <summary>
	/// Outside multiplayer it starts the single-player portal loop, turns chat off and creates or
	/// respawns the car. Multiplayer starts the portal and supply loops instead. Both then put the
	/// player's control into slot 0 of carMain and set up input and buttons. Multiplayer stops
	/// after aiming the intro camera. Other modes run the fly-by, or start straight away when there
	/// is no intro camera, and then open the stats session.
	/// </summary>
	internal void Init()
	{
		if (gameLogicType != "multiplayer")
		{
			StartCoroutine(refreshPortalSingle());
			ChatManager.showChat = false;
			ChatManager.enableChat = false;
			Time.timeScale = 1f;
			InitCar();
		}
		else
		{
			StartCoroutine(refreshPortalMulti());
			StartCoroutine(refreshSupply());
		}
		// Slot 0 is overwritten with the player's control, so carControl must already be set.
		carMain.Cars[0] = carControl;
		carMain.DisableCar(carMain.Cars[0]);
		carMain.SelectCar(carMain.Cars[0]);
		RelayGUIInput relayGUIInput = GetComponent<RelayGUIInput>();
		relayGUIInput.callStart();
		relayGUIInput.enabled = true;
		checkButtons();
		string key = Application.loadedLevelName + "_Score";
		float savedScore = PlayerPrefsWrapper.GetFloat(key, 0f);
		if (gameLogicType == "multiplayer")
		{
			if (!isGameOver && smLookAt != null && !gameStarted)
			{
				smLookAt.target = playerCar.transform;
				smLookAt.enabled = true;
			}
			return;
		}
		if (smLookAt != null)
		{
			smLookAt.target = playerCar.transform;
			smLookAt.enabled = true;
			InitCameraFlyBy();
		}
		else
		{
			startGame();
		}
		playerName = PlayerPrefsWrapper.GetString("playerName", "Player");
		if (gameLogicType == "time")
		{
			isDriftWar = gameModeStr == "Drift War";
			if (rankObject != null)
			{
				rankObject.gameObject.GetComponent<RankBoard>().Clear();
				rankObject.gameObject.SetActive(false);
			}
			// A difficulty other than Easy, Medium or Hard stays None.
			SessionV0.GameDifficulty difficulty = SessionV0.GameDifficulty.None;
			if (currentDifficulty == "Hard")
			{
				difficulty = SessionV0.GameDifficulty.Hard;
			}
			else if (currentDifficulty == "Medium")
			{
				difficulty = SessionV0.GameDifficulty.Medium;
			}
			else if (currentDifficulty == "Easy")
			{
				difficulty = SessionV0.GameDifficulty.Easy;
			}
			if (isDriftWar)
			{
				GameData.SessionStarted(carModel, SessionV0.GameMode.DriftWare, difficulty);
			}
			else
			{
				GameData.SessionStarted(carModel, SessionV0.GameMode.DriftAttack, difficulty);
			}
		}
		else
		{
			GameData.SessionStarted(carModel, SessionV0.GameMode.Free, SessionV0.GameDifficulty.None);
			GameData.JoinArea(Application.loadedLevelName);
		}
		if (GoalMarker.instance != null)
		{
			GoalMarker.instance.Hide();
		}
	}

	/// <summary>
	/// Creates the player's car from the carModel prefab at the spawn point. If a car already
	/// exists, it is only teleported back to the spawn and reset.
	/// </summary>
	internal void InitCar()
	{
		if (playerCar != null)
		{
			rigidPlayer.Teleport(spawnPosition.position, spawnPosition.rotation);
			rigidPlayer.Reset(true);
			return;
		}
		Debug.Log("current_body_model: " + carModel);
		if (carModel == "Lowrider")
		{
			RadioChanger radioChanger = UnityEngine.Object.FindObjectOfType<RadioChanger>();
			if ((bool)radioChanger)
			{
				radioChanger.LoadSong("StillDR");
			}
		}
		GameObject carPrefab = (GameObject)Resources.Load(carModel);
		if (carPrefab == null)
		{
			Debug.LogError("Can not load prefab " + carModel);
			return;
		}
		// The prefab's view is disabled and given an id from 2 to 99 while the clone is made, then
		// the prefab itself is re-enabled. The clone keeps the values it copied at instantiation.
		PhotonView prefabView = carPrefab.GetComponent<PhotonView>();
		if ((bool)prefabView)
		{
			prefabView.enabled = false;
			prefabView.viewID = UnityEngine.Random.Range(2, 100);
		}
		PlayerCar = (GameObject)UnityEngine.Object.Instantiate(carPrefab, spawnPosition.position, spawnPosition.rotation);
		if ((bool)prefabView)
		{
			prefabView.enabled = true;
		}
		// Adding the body here puts the player's car into the periodic state sampling.
		cars.Add(rigidPlayer);
		// Football scenes also get a ball, which becomes NetworkBall.MyBall.
		if (FootballGameController.Instance != null)
		{
			GameObject soccerBallPrefab = Resources.Load<GameObject>("SoccerBall");
			GameObject soccerBall = (GameObject)UnityEngine.Object.Instantiate(soccerBallPrefab);
			if (soccerBall != null)
			{
				soccerBall.name = "SoccerBall";
				NetworkBall.MyBall = soccerBall.GetComponent<NetworkBall>();
			}
			else
			{
				Debug.LogError("ball is null");
			}
		}
		// The dirt projector is on when the scene has snow or sand; when both are present, the
		// snow colour is used.
		bool hasSnow = SceneParameters.ParamExist("Snow");
		bool hasSand = SceneParameters.ParamExist("Sand");
		utiles.enableChildrenByName(PlayerCar.transform, hasSnow || hasSand, "Projector_Dirt");
		if (hasSnow || hasSand)
		{
			Projector projector = utiles.findChildByName<Projector>(PlayerCar.transform, "Projector_Dirt");
			if ((bool)projector && projector.material != null)
			{
				if (hasSnow)
				{
					Color snowColor = (Color)SceneParameters.ParamValue("Snow", ParamError.DebugError);
					projector.material.color = snowColor;
				}
				else if (hasSand)
				{
					Color sandColor = (Color)SceneParameters.ParamValue("Sand", ParamError.DebugError);
					projector.material.color = sandColor;
				}
				else
				{
					projector.material.color = new Color32(204, 120, 66, 200);
				}
			}
		}
		rigidPlayer.IsPlayer = true;
		rigidPlayer.IsMultiplayer = NetworkLobby.IsMultiplayer();
		Transform neon = PlayerCar.transform.FindChild("Neon");
		if (neon != null && neon.light != null)
		{
			Color neonColor = default(Color);
			neonColor.a = PlayerPrefsWrapper.GetFloat("NeonColor_a", 1f);
			neonColor.r = PlayerPrefsWrapper.GetFloat("NeonColor_r", 1f);
			neonColor.g = PlayerPrefsWrapper.GetFloat("NeonColor_g", 1f);
			neonColor.b = PlayerPrefsWrapper.GetFloat("NeonColor_b", 1f);
		}
		// In a path scene MAIN's InitializeSystem hands this car to the path follower.
		SendMessage("StartPathMode", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Also available from the editor context menu. A slot of -1 means none is free. Failures while
	/// taking the snapshot or writing it are logged.
	/// </summary>
	[ContextMenu("SaveReplay")]
	internal void OnSaveReplay()
	{
		int freeSlot = GameManager.GetFreeSlot();
		if (freeSlot == -1)
		{
			GuiManager.ShowCustomMessage("No free slot avaliable");
			Debug.LogError("No free slot avaliable");
		}
		else
		{
			try
			{
				GameSessionData snapshot = instance.Snapshot;
				SaveReplay(snapshot, freeSlot);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}
	}

	/// <summary>
	/// Writes to persistentDataPath as "replay" plus the slot number plus ".dat", for example
	/// replay2.dat. File.WriteAllBytes replaces any earlier file in that slot.
	/// </summary>
	internal void SaveReplay(GameSessionData replay, int slot)
	{
		string path = Application.persistentDataPath + "/replay" + slot + ".dat";
		File.WriteAllBytes(path, replay.Write());
		// The saved data now stands for this slot, so the list can delete or overwrite it.
		replay.slot = slot;
	}

	/// <summary>
	/// A portal, when present, takes priority over the cone; otherwise nextCone must exist.
	/// </summary>
	internal void UpdateLookAtTarget()
	{
		if (PortalEnter.instance != null)
		{
			camLookAt.SetTarget(PortalEnter.instance.transform);
		}
		else
		{
			camLookAt.SetTarget(nextCone.transform);
		}
	}

	/// <summary>
	/// Watchers get the watcher layout. Controls are shown only outside a replay, and a replay also
	/// shows the EverPlay control.
	/// </summary>
	internal void ShowGUI()
	{
		if (isWatcher)
		{
			GUIManager.instance.showWatcherGUI(!IsReplay);
			return;
		}
		GUIManager.instance.showGUI(!IsReplay);
		if (IsReplay)
		{
			GUIManager.instance.showEverPlay(true);
		}
	}

	internal void HideGUI()
	{
		GUIManager.instance.showGUI(false);
	}

	/// <summary>
	/// Football only. Players without a "FootballTeam" property or without a body are skipped. Each
	/// counted body gets its team and flag. The local player's goal marker points at the opposing
	/// goal, or is hidden when the player has no team. Each board is shown while it has players and
	/// the game is not paused.
	/// </summary>
	public void updateTeamRank()
	{
		if (FootballGameController.Instance == null)
		{
			return;
		}
		List<PhotonPlayer> redPlayers = new List<PhotonPlayer>();
		List<PhotonPlayer> bluePlayers = new List<PhotonPlayer>();
		List<PhotonPlayer> unassignedPlayers = new List<PhotonPlayer>();
		foreach (PhotonPlayer player in PhotonNetwork.playerList)
		{
			if (!player.customProperties.ContainsKey("FootballTeam"))
			{
				continue;
			}
			NetworkRigidbody networkRigidbody = NetworkRigidbody.Get(player);
			if (networkRigidbody == null)
			{
				continue;
			}
			// The room property holds the team as an int, which is cast to the enum.
			FootballTeam footballTeam = (FootballTeam)(int)player.customProperties["FootballTeam"];
			if (footballTeam == FootballTeam.Red)
			{
				redPlayers.Add(player);
				if (player.isLocal)
				{
					GoalMarker.instance.targetToLookAt = FootballGameController.Instance.blueGoal.transform;
					GoalMarker.instance.ShowRedMarker();
				}
				networkRigidbody.footballTeam = FootballTeam.Red;
				PrepareRacer prepareRacer = networkRigidbody.gameObject.GetComponentInChildren<PrepareRacer>();
				if (prepareRacer != null)
				{
					prepareRacer.SetTeamFlag("RED");
				}
			}
			else if (footballTeam == FootballTeam.Blue)
			{
				bluePlayers.Add(player);
				if (player.isLocal)
				{
					GoalMarker.instance.targetToLookAt = FootballGameController.Instance.redGoal.transform;
					GoalMarker.instance.ShowBlueMarker();
				}
				networkRigidbody.footballTeam = FootballTeam.Blue;
				PrepareRacer prepareRacer = networkRigidbody.gameObject.GetComponentInChildren<PrepareRacer>();
				if (prepareRacer != null)
				{
					prepareRacer.SetTeamFlag("BLUE");
				}
			}
			else
			{
				unassignedPlayers.Add(player);
				if (player.isLocal)
				{
					GoalMarker.instance.targetToLookAt = null;
					GoalMarker.instance.targetToFollow = null;
					GoalMarker.instance.Hide();
				}
				networkRigidbody.footballTeam = FootballTeam.None;
			}
			networkRigidbody.SetFlagOut();
		}
		string redTitle = "Red Team";
		string blueTitle = "Blue Team";
		int blueScore = 0;
		int redScore = 0;
		// The blue score is read into blueScore and the red into redScore. The red board and red
		// score update both use redScore.
		if (PhotonNetwork.room.customProperties.ContainsKey("BlueTeamScore"))
		{
			blueScore = (int)PhotonNetwork.room.customProperties["BlueTeamScore"];
		}
		if (PhotonNetwork.room.customProperties.ContainsKey("RedTeamScore"))
		{
			redScore = (int)PhotonNetwork.room.customProperties["RedTeamScore"];
		}
		if (redPlayers != null && redPlayers.Count > 0)
		{
			if (carMain == null || !gamePaused)
			{
				rankObject.gameObject.SetActive(true);
			}
			rankObject.GetComponent<RankBoard>().RefreshBoardWithTeam(redTitle, redPlayers, redScore);
		}
		else
		{
			rankObject.gameObject.SetActive(false);
		}
		if (bluePlayers != null && bluePlayers.Count > 0)
		{
			if (carMain == null || !gamePaused)
			{
				rankObject2.gameObject.SetActive(true);
			}
			rankObject2.GetComponent<RankBoard>().RefreshBoardWithTeam(blueTitle, bluePlayers, blueScore);
		}
		else
		{
			rankObject2.gameObject.SetActive(false);
		}
		FootballGameController.Instance.UpdateScoreBoard(blueScore, redScore);
	}

	/// <summary>
	/// Free mode has no ranking, and time trial uses the FollowCone ranking. In multiplayer,
	/// players are grouped by club to fill one or two boards. One group gives a single board titled
	/// "Free 4 All" or "Practice". With several groups and no shared club, more than two groups
	/// share one board and exactly two get a board each. A shared club takes the first board and
	/// everyone else goes on the second.
	/// </summary>
	public void updateRankLabel()
	{
		if (isFreeMode)
		{
			return;
		}
		if (gameLogicType == "time")
		{
			FollowCone.AIPlayerInfo[] ranking = FollowCone.GetRanking(playerName, rigidPlayer.ConeCollected);
			if (rankObject != null)
			{
				if (!rankObject.gameObject.activeSelf)
				{
					rankObject.gameObject.SetActive(true);
				}
				rankObject.GetComponent<RankBoard>().RefreshBoardWith(string.Empty, ranking);
			}
			return;
		}
		List<PhotonPlayer> playerRanking = NetworkLobby.Instance.GetRanking();
		Dictionary<string, List<RankBoard.RankedPlayer>> clubGroups = new Dictionary<string, List<RankBoard.RankedPlayer>>();
		string sharedClub = null;
		for (int i = 0; i < playerRanking.Count; i++)
		{
			RankBoard.RankedPlayer rankedPlayer = new RankBoard.RankedPlayer();
			// Reads the ranking from the end, so the last player in the list gets rank 1. With [A,
			// B, C], C is rank 1 and A is rank 3.
			int index = playerRanking.Count - i - 1;
			rankedPlayer.player = playerRanking[index];
			rankedPlayer.rank = i + 1;
			if (rankedPlayer.player.customProperties.ContainsKey("clubID"))
			{
				rankedPlayer.clubID = (string)rankedPlayer.player.customProperties["clubID"];
			}
			// A missing or empty club id becomes "NO CLUB", so players without a club form one
			// group.
			if (string.IsNullOrEmpty(rankedPlayer.clubID))
			{
				rankedPlayer.clubID = "NO CLUB";
			}
			// sharedClub records the last club seen twice; a club with two or more players becomes
			// the "home" board.
			if (clubGroups.ContainsKey(rankedPlayer.clubID))
			{
				List<RankBoard.RankedPlayer> clubPlayers = clubGroups[rankedPlayer.clubID];
				clubPlayers.Add(rankedPlayer);
				if (rankedPlayer.clubID != "NO CLUB")
				{
					sharedClub = rankedPlayer.clubID;
				}
			}
			else
			{
				List<RankBoard.RankedPlayer> clubPlayers = new List<RankBoard.RankedPlayer>();
				clubPlayers.Add(rankedPlayer);
				clubGroups.Add(rankedPlayer.clubID, clubPlayers);
			}
		}
		List<RankBoard.RankedPlayer> secondBoardPlayers = new List<RankBoard.RankedPlayer>();
		List<RankBoard.RankedPlayer> firstBoardPlayers = new List<RankBoard.RankedPlayer>();
		string secondBoardTitle = string.Empty;
		string firstBoardTitle = string.Empty;
		if (clubGroups.Count == 1)
		{
			firstBoardTitle = "Practice";
			if (clubGroups.ContainsKey("NO CLUB"))
			{
				firstBoardTitle = "Free 4 All";
			}
			foreach (KeyValuePair<string, List<RankBoard.RankedPlayer>> club in clubGroups)
			{
				firstBoardPlayers.AddRange(club.Value);
			}
		}
		else if (clubGroups.Count > 1)
		{
			bool hasClubless = clubGroups.ContainsKey("NO CLUB");
			string clublessTitle = "Lone Ranger";
			if (hasClubless && clubGroups["NO CLUB"].Count > 1)
			{
				clublessTitle = "Free 4 All";
			}
			if (utiles.IsNullOrEmpty(sharedClub))
			{
				if (clubGroups.Count > 2)
				{
					firstBoardTitle = ((!hasClubless) ? "Club War" : "Free 4 All");
					foreach (KeyValuePair<string, List<RankBoard.RankedPlayer>> club in clubGroups)
					{
						firstBoardPlayers.AddRange(club.Value);
					}
				}
				else
				{
					// With exactly two groups, which one lands on the first board follows
					// Dictionary enumeration order.
					foreach (KeyValuePair<string, List<RankBoard.RankedPlayer>> club in clubGroups)
					{
						string clubTitle = club.Key;
						if (club.Key == "NO CLUB")
						{
							clubTitle = clublessTitle;
						}
						if (firstBoardPlayers.Count == 0)
						{
							firstBoardTitle = clubTitle;
							firstBoardPlayers.AddRange(club.Value);
						}
						else
						{
							secondBoardTitle = clubTitle;
							secondBoardPlayers.AddRange(club.Value);
						}
					}
				}
			}
			else
			{
				firstBoardTitle = sharedClub;
				firstBoardPlayers.AddRange(clubGroups[sharedClub]);
				foreach (KeyValuePair<string, List<RankBoard.RankedPlayer>> club in clubGroups)
				{
					if (club.Key != sharedClub)
					{
						secondBoardTitle = ((clubGroups.Count == 2) ? ((!hasClubless) ? club.Key : "Lone Ranger") : ((!hasClubless) ? "Club Mix" : "Free 4 All"));
						secondBoardPlayers.AddRange(club.Value);
					}
				}
			}
		}
		// Totals are shown only when a titled second board has players.
		bool showTotalScore = false;
		if (secondBoardPlayers.Count > 0 && secondBoardTitle != string.Empty)
		{
			showTotalScore = true;
		}
		if (firstBoardPlayers != null && firstBoardPlayers.Count > 0)
		{
			if (firstBoardPlayers.Count > 1)
			{
				// Sorted by rank number from high to low, so ranks 1, 3, 2 become 3, 2, 1.
				firstBoardPlayers = firstBoardPlayers.OrderByDescending((RankBoard.RankedPlayer x) => x.rank).ToList();
			}
			if (carMain == null || !gamePaused)
			{
				rankObject.gameObject.SetActive(true);
			}
			rankObject.GetComponent<RankBoard>().RefreshBoardWith(firstBoardTitle, firstBoardPlayers, showTotalScore, secondBoardPlayers.Count > 0);
		}
		else
		{
			rankObject.gameObject.SetActive(false);
		}
		if (secondBoardPlayers != null && secondBoardPlayers.Count > 0)
		{
			if (secondBoardPlayers.Count > 1)
			{
				secondBoardPlayers = secondBoardPlayers.OrderByDescending((RankBoard.RankedPlayer x) => x.rank).ToList();
			}
			if (carMain == null || !gamePaused)
			{
				rankObject2.gameObject.SetActive(true);
			}
			rankObject2.GetComponent<RankBoard>().RefreshBoardWith(secondBoardTitle, secondBoardPlayers, showTotalScore, firstBoardPlayers.Count > 0);
		}
		else
		{
			rankObject2.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Picks x and z evenly within plus or minus coneSpawnRadius and keeps the height. With a spawn
	/// at (10, 0, 20) and a radius of 50, x falls in -40 to 60 and z in -30 to 70.
	/// </summary>
	public Vector3 getRandomConePos()
	{
		Vector3 position = coneSpawnPoint.position;
		position.x += UnityEngine.Random.Range(0f - coneSpawnRadius, coneSpawnRadius);
		position.z += UnityEngine.Random.Range(0f - coneSpawnRadius, coneSpawnRadius);
		return position;
	}

	/// <summary>
	/// Returns true when this call paused the game. Without a CarMain on this object, only the
	/// director toggle runs and the result is false. Offline, pausing freezes the global time scale
	/// and records a slow-motion action, and resuming restores Settings.DirectorTimeScale. Online,
	/// time keeps running and only the bodies this client owns are paused or resumed.
	/// </summary>
	public bool TogglePause()
	{
		if (Director.instance != null && RelayGUIInput.instance != null)
		{
			RelayGUIInput.instance.ToggleDirectorMode();
		}
		bool result = false;
		CarMain attachedCarMain = gameObject.GetComponent<CarMain>();
		if (attachedCarMain != null)
		{
			if (!gamePaused)
			{
				result = true;
				gamePaused = true;
				isSlowMo = false;
				if (!PhotonNetwork.connected)
				{
					Time.timeScale = 0f;
				}
				if (!PhotonNetwork.connected)
				{
					SlowButtonClicked();
				}
				for (int i = 0; i < NetworkRigidbody.all.Count; i++)
				{
					if (NetworkRigidbody.all[i].IsMine)
					{
						NetworkRigidbody.all[i].Pause();
					}
				}
			}
			else
			{
				result = false;
				gamePaused = false;
				isSlowMo = false;
				if (!PhotonNetwork.connected)
				{
					Time.timeScale = Settings.DirectorTimeScale;
				}
				slowmoButton.MakeEnabled();
				for (int j = 0; j < NetworkRigidbody.all.Count; j++)
				{
					if (NetworkRigidbody.all[j].IsMine)
					{
						NetworkRigidbody.all[j].Resume();
					}
				}
			}
			if ((bool)GUIManager.instance)
			{
				GUIManager.instance.ShowHidePauseMenu(gamePaused);
			}
		}
		return result;
	}

	private void PauseGame()
	{
		TogglePause();
	}

	/// <summary>
	/// Keeps only the car-creation entries whose car still exists, and moves them to time 0 so the
	/// next recording starts with those cars. Every other entry is dropped.
	/// </summary>
	public void ResetActions()
	{
		LinkedListNode<GameAction> linkedListNode = actions.First;
		while (linkedListNode != null)
		{
			// Next is read before Remove, because removing a node unlinks it.
			LinkedListNode<GameAction> next = linkedListNode.Next;
			CreateCarAction createCarAction = linkedListNode.Value as CreateCarAction;
			if (createCarAction != null)
			{
				if (createCarAction.car == null)
				{
					actions.Remove(linkedListNode);
				}
				else
				{
					createCarAction.TimeStart = (createCarAction.TimeEnd = 0f);
				}
			}
			else
			{
				actions.Remove(linkedListNode);
			}
			linkedListNode = next;
		}
	}

	/// <summary>
	/// Online, the RPC goes to all clients including this one, so the local press also arrives
	/// through the RPC; offline it is recorded directly.
	/// </summary>
	public void LaunchPress()
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("LaunchPress", PhotonTargets.All, rigidPlayer.sessionId);
		}
		else
		{
			LaunchPress(rigidPlayer.sessionId);
		}
	}

	/// <summary>
	/// The press sets Pressed; the release below leaves it unset, which is how the two differ.
	/// </summary>
	[PunRPC]
	public void LaunchPress(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			LaunchButtonAction launchButtonAction = new LaunchButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId,
				Pressed = true
			};
			actions.AddLast(launchButtonAction);
			StartCoroutine(launchButtonAction.Apply(this));
		}
	}

	public void LaunchRelease()
	{
		if (PhotonNetwork.connected)
		{
			photonView.RPC("LaunchRelease", PhotonTargets.All, rigidPlayer.sessionId);
		}
		else
		{
			LaunchRelease(rigidPlayer.sessionId);
		}
	}

	[PunRPC]
	public void LaunchRelease(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			LaunchButtonAction launchButtonAction = new LaunchButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(launchButtonAction);
			StartCoroutine(launchButtonAction.Apply(this));
		}
	}

	/// <summary>
	/// Outside free and hangout modes the launch button is kept hidden. Otherwise it appears once
	/// the car has stayed below 1 unit per second for a total of 1 second. It is hidden and the
	/// timer resets when the car moves, except while launch is held.
	/// </summary>
	internal void checkForLaunchControl()
	{
		if (!isFreeMode && !isHangout)
		{
			if (launchButton.gameObject.activeSelf)
			{
				launchButton.gameObject.SetActive(false);
			}
		}
		else if (!(PlayerCar == null))
		{
			if (PlayerCar.rigidbody.velocity.magnitude < 1f)
			{
				elapsedLaunch += Time.deltaTime;
				if (elapsedLaunch >= 1f && !launchButton.gameObject.activeSelf)
				{
					launchButton.gameObject.SetActive(true);
				}
			}
			else if (!launchPressed)
			{
				elapsedLaunch = 0f;
				if (launchButton.gameObject.activeSelf)
				{
					launchButton.gameObject.SetActive(false);
				}
			}
			else if (launchPressed)
			{
				Debug.LogError("Can not disable button if launch pressed, otherwise will cause bug");
			}
		}
	}

	public void NosButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}
		if (nosIsDone)
		{
			// The check also passes at zero left, as with effects.
			int remainingNos = availableNos - consumedNos;
			if (remainingNos >= 0)
			{
				// Time to refill the tank at 2 plus time to drain it at 2.5. With nosTankMax 5, a
				// boost at 10 ends at 10 + 2.5 + 2 = 14.5.
				float drainRate = 2.5f;
				float refillRate = 2f;
				NosButtonAction nosButtonAction = new NosButtonAction
				{
					TimeStart = CurrentTime,
					TimeEnd = CurrentTime + nosTankMax / refillRate + nosTankMax / drainRate
				};
				actions.AddLast(nosButtonAction);
				StartCoroutine(nosButtonAction.Apply(this));
			}
		}
	}

	/// <summary>
	/// Hides the PC button; the label shows availableNos without subtracting the consumed count.
	/// </summary>
	internal void nosInit()
	{
		nosButtonPC.gameObject.SetActive(false);
		if (availableNos <= 0)
		{
			nosButton.MakeDisabled();
			nosButton.SetLabel("0");
		}
		else
		{
			nosButton.MakeEnabled();
			nosButton.SetLabel(availableNos.ToString());
		}
	}

	internal void AddNos(int count)
	{
		availableNos += count;
		int remainingNos = availableNos - consumedNos;
		if (remainingNos < 0)
		{
			remainingNos = 0;
		}
		nosButton.SetLabel(remainingNos.ToString());
	}

	/// <summary>
	/// With forward true, the car returns to the Forward physics state and the NOS sound stops.
	/// With forward false, it switches to Reverse and nosIsUse is set. The camera boost ends in
	/// both cases. Because ChangeState uses SendMessage's default options, Unity logs an error if
	/// no component receives it.
	/// </summary>
	internal void NosOff(bool forward)
	{
		nosIsUse = !forward;
		if (!(PlayerCar == null))
		{
			PlayerCar.SendMessage("ChangeState", (!forward) ? CarPhysicsController.CarPhysicsState.Reverse : CarPhysicsController.CarPhysicsState.Forward);
			CarSound carSound = playerCar.GetComponent<CarSound>();
			if (carSound != null && forward)
			{
				carSound.NosOff();
			}
			boostCamera.Boost(0f);
		}
	}

	/// <summary>
	/// applyBoost may have no receiver; the accelerate input follows the boost state.
	/// </summary>
	internal void doBoost(bool boosting)
	{
		PlayerCar.SendMessage("applyBoost", boosting, SendMessageOptions.DontRequireReceiver);
		RelayGUIInput.instance.doAccelerate(boosting);
	}

	/// <summary>
	/// Re-arms NOS after a round or a boost by enabling the button, filling the bar and clearing
	/// the in-use flag.
	/// </summary>
	internal void resetNos()
	{
		nosButton.MakeEnabled();
		ppGuiNos.progress = 100;
		nosIsDone = true;
		nosIsUse = false;
	}

	/// <summary>
	/// Asks the spawner to place a portal directly, without recording an action.
	/// </summary>
	public void TogglePortal()
	{
		Debug.Log("TogglePortal clicked");
		if (PortalSpawner.instance != null)
		{
			PortalSpawner.instance.InsertPortal();
		}
	}

	/// <summary>
	/// Waits for the car, then refreshes the portal button once per second. The loop stops for
	/// good, with the button hidden, once the car has no PortalSupport or the scene has no spawner.
	/// While a portal exists the button is disabled; otherwise it shows "Ready".
	/// </summary>
	internal IEnumerator refreshPortalSingle()
	{
		while (playerCar == null)
		{
			yield return null;
		}
		PortalSupport portalSupport;
		while (true)
		{
			portalSupport = playerCar.GetComponent<PortalSupport>();
			if (portalSupport == null)
			{
				portalButton.SetActive(false);
				yield break;
			}
			if (PortalSpawner.instance == null)
			{
				portalButton.SetActive(false);
				yield break;
			}
			portalButton.SetActive(true);
			if (PortalEnter.instance != null)
			{
				utiles.enableChildrenByName(portalButton.transform, true, "icon");
				portalButton.collider.enabled = false;
				portalLabel.color = Color.white;
				portalLabel.text = string.Empty;
				portalProgress.progress = 0;
			}
			else
			{
				utiles.enableChildrenByName(portalButton.transform, false, "icon");
				portalButton.collider.enabled = true;
				portalLabel.color = Color.green;
				portalLabel.text = "Ready";
				portalProgress.progress = 100;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Multiplayer portal cooldown. After one-time checks, it compares server time with the last
	/// use in milliseconds. For example, 14400 seconds elapsed out of 28800 shows 50 percent. The
	/// remaining time is shown as unpadded hours:minutes:seconds, so 3725 seconds is "1:2:5".
	/// long.Parse throws if the stored value is not a number.
	/// </summary>
	internal IEnumerator refreshPortalMulti()
	{
		while (playerCar == null)
		{
			yield return null;
		}
		PortalSupport portalSupport = playerCar.GetComponent<PortalSupport>();
		if (portalSupport == null)
		{
			portalButton.SetActive(false);
			yield break;
		}
		if (PortalSpawner.instance == null)
		{
			portalButton.SetActive(false);
			yield break;
		}
		portalButton.SetActive(true);
		string portalLastUse = PlayerPrefsWrapper.GetString("portal_last_use", "0");
		lastPortalUseTime = long.Parse(portalLastUse);
		int staytime = portalRefillTime;
		bool ready = false;
		while (true)
		{
			float elapsedSeconds = (float)(NetworkLobby.ServerTime - lastPortalUseTime);
			elapsedSeconds /= 1000f;
			float portalRefillProgress = elapsedSeconds / (float)staytime * 100f;
			if (portalRefillProgress >= 100f)
			{
				// On the first time it reaches 100, it waits for a fresh server time and
				// recomputes, and it marks the portal ready only if the fresh value still reaches
				// 100.
				if (!ready)
				{
					yield return StartCoroutine(NetworkLobby.getServerTime());
					elapsedSeconds = (float)(NetworkLobby.ServerTime - lastPortalUseTime);
					elapsedSeconds /= 1000f;
					portalRefillProgress = elapsedSeconds / (float)staytime * 100f;
					if (portalRefillProgress < 100f)
					{
						Debug.LogError("Hack detected");
					}
					else
					{
						portalRefillProgress = 100f;
						utiles.enableChildrenByName(portalButton.transform, true, "icon");
						portalButton.collider.enabled = true;
						portalLabel.color = Color.red;
						portalLabel.text = "Ready";
						ready = true;
					}
				}
			}
			else
			{
				if (ready)
				{
					ready = false;
				}
				portalLabel.color = Color.white;
				utiles.enableChildrenByName(portalButton.transform, false, "icon");
				portalButton.collider.enabled = false;
				float secondsLeft = (int)((long)staytime - (NetworkLobby.ServerTime - lastPortalUseTime) / 1000);
				int hours = (int)(secondsLeft / 3600f);
				secondsLeft %= 3600f;
				int minutes = (int)(secondsLeft / 60f);
				secondsLeft %= 60f;
				int seconds = (int)secondsLeft;
				portalLabel.text = hours + ":" + minutes + ":" + seconds;
			}
			portalProgress.progress = (int)portalRefillProgress;
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Prepares a new round. It clears labels and icons, turns slow motion off, sets gameTime and
	/// the start times for the logic type, and resets tyres in free mode. It then clears round
	/// state, returns the ball to the centre at rest, re-arms effect, smoke, slow motion and NOS,
	/// resets every body, and hides the GUI. When a ball exists, FootballGameController.Instance
	/// must exist too.
	/// </summary>
	internal void Reset()
	{
		coneIcon.SetActive(false);
		timeIcon.SetActive(false);
		timeLeftLabel.text = string.Empty;
		countLabel.text = string.Empty;
		gameOverLabel.gameObject.SetActive(false);
		winnerLabel.text = string.Empty;
		startMultButton.gameObject.SetActive(false);
		resultLikeButton.SetActive(false);
		gameTime = 30f;
		CurrentTime = 0f;
		if (isSlowMo)
		{
			toggleSlowMo();
		}
		isGameOver = false;
		gameStarted = false;
		if (gameLogicType == "multiplayer")
		{
			if (FootballGameController.Instance != null)
			{
				gameTime = 420f;
			}
			else
			{
				gameTime = 300f;
			}
			alreadyFixedAndStarted = false;
			isRestarting = false;
			lastTime = (startTime = Time.realtimeSinceStartup);
		}
		else if (gameLogicType == "time")
		{
			if (isDriftWar)
			{
				gameTime = 300f;
			}
			else
			{
				gameTime = 30f;
			}
			restartSingle.gameObject.SetActive(false);
			lastTime = (startTime = Time.time);
		}
		else if (gameLogicType == "free")
		{
			ResetTyreBurst();
		}
		else
		{
			Debug.LogError("unknown game mode " + gameLogicType);
		}
		ResetStates();
		statsRegistered = false;
		interiorCam.SendMessage("ResetCamera");
		if (detectDonut != null)
		{
			detectDonut.totalRotation = 0;
		}
		coneSpreeCount = 0;
		if ((bool)coneSpree)
		{
			coneSpree.firstBlood = false;
		}
		rlInput.enableControls = false;
		PlayMakerProxy.Instance.HideCounters();
		if (nextConePickable != null)
		{
			nextConePickable.visible = false;
		}
		coneSpawned = 0;
		if (NetworkBall.MyBall != null)
		{
			NetworkBall.MyBall.gameObject.SetActive(true);
			NetworkBall.MyBall.transform.position = FootballGameController.Instance.CenterSpawn.position;
			NetworkBall.MyBall.rigidbody.velocity = Vector3.zero;
			NetworkBall.MyBall.rigidbody.angularVelocity = Vector3.zero;
			NetworkBall.ClearHits();
		}
		resetEffect();
		resetSmoke();
		resetSlow();
		resetNos();
		for (int i = 0; i < NetworkRigidbody.all.Count; i++)
		{
			NetworkRigidbody networkRigidbody = NetworkRigidbody.all[i];
			networkRigidbody.Reset(true);
		}
		roomStopped = false;
		cameraControl.Reset();
		carMain.Reset();
		GUIManager.instance.leaderboardButton.SetActive(!IsReplay);
		HideGUI();
		GameObject carHealthMobile = Array.Find(GUIManager.instance.restoreObjects, (GameObject x) => x.name == "CarHealthMobile");
		if (carHealthMobile != null)
		{
			carHealthMobile.SetActive(false);
		}
		// DestroyImmediate removes the replay GUI within this call rather than at the end of the
		// frame.
		if (ReplayGUI.instance != null)
		{
			UnityEngine.Object.DestroyImmediate(ReplayGUI.instance.gameObject);
		}
	}

	/// <summary>
	/// During a full replay it only marks the session as a replay and records nothing. Otherwise it
	/// gathers scene, mode, room and saved item counts, clears the old record and records the
	/// session initialization. The locals named isWatcher, isPrivate, availableSmoke, availableNos
	/// and gameMode hide the fields of the same names; of the counts, only availableEffect is
	/// written to its field here.
	/// </summary>
	public void StartGamePlay()
	{
		if (GameManager.IsFullReplay)
		{
			instance.IsReplay = true;
			return;
		}
		string loadedLevelName = Application.loadedLevelName;
		string gameType = GameManager.gameType;
		string gameMode = GameManager.gameMode;
		string gameDifficulty = GameManager.gameDifficulty;
		string logicType = GameManager.gameLogicType;
		double date = DateTime.Now.ToOADate();
		bool isWatcher = GameManager.isWatcher;
		string currentRoomType = string.Empty;
		bool isPrivate = false;
		// Any live connection forces multiplayer logic, whatever GameManager says.
		if (PhotonNetwork.connected)
		{
			logicType = "multiplayer";
		}
		if (logicType == "multiplayer")
		{
			if (PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
			{
				currentRoomType = (string)PhotonNetwork.room.customProperties["RoomType"];
			}
			if (PhotonNetwork.room.customProperties.ContainsKey("room_password"))
			{
				string roomPassword = (string)PhotonNetwork.room.customProperties["room_password"];
				// A room counts as private when its password is not empty.
				isPrivate = !string.IsNullOrEmpty(roomPassword);
			}
		}
		string carBodyModel = PlayerPrefsWrapper.GetString("car_body_model", defaultCar);
		int savedConsumedSmoke = PlayerPrefsWrapper.GetInt("ConsumedSmoke", 0);
		int purchasedSmoke = PlayerPrefsWrapper.GetInt("SMOKE", 0);
		// Purchased minus consumed; this goes negative if the saved consumed count is larger.
		int availableSmoke = purchasedSmoke - savedConsumedSmoke;
		int savedConsumedNos = PlayerPrefsWrapper.GetInt("ConsumedNos", 0);
		int purchasedNos = PlayerPrefsWrapper.GetInt("NOS", 0);
		int availableNos = purchasedNos - savedConsumedNos;
		string effectPrefabName = EncryptedPlayerPrefs.GetString("EffectPrefab", "TNT");
		int savedConsumedEffects = PlayerPrefsWrapper.GetInt("ConsumedEffect", 0);
		int purchasedEffects = PlayerPrefsWrapper.GetInt("EFFECT", 0);
		availableEffect = purchasedEffects - savedConsumedEffects;
		// Clearing the clock and the list first makes the initialization action the first new
		// entry, after any car-creation entries that were kept.
		CurrentTime = 0f;
		ResetActions();
		int carId = mainCarId;
		if (logicType == "multiplayer" && playerCar == null)
		{
			// A multiplayer session without a car takes a fresh Photon view id as its car id.
			carId = PhotonNetwork.AllocateViewID();
		}
		string supplyLastUse = PlayerPrefsWrapper.GetString("supply_last_use", "0");
		lastSupplyUseTime = long.Parse(supplyLastUse);
		SessionInit(carId, loadedLevelName, carBodyModel, gameType, gameMode, gameDifficulty, logicType, currentRoomType, effectPrefabName, date, isWatcher, isPrivate, availableSmoke, availableNos, availableEffect, lastSupplyUseTime);
	}

	/// <summary>
	/// Packs every argument into one SessionInitializeAction stamped at CurrentTime, so a replay
	/// can rebuild the same session.
	/// </summary>
	public void SessionInit(int mainCarId, string scene, string carModel, string gameType, string gameMode, string gameDifficulty, string gameLogicType, string roomType, string effectToUse, double date, bool isWatcher, bool isPrivate, int availableSmoke, int availableNos, int availableEffect, long lastSupplyUseTime)
	{
		if (!GameManager.IsFullReplay)
		{
			SessionInitializeAction sessionInitializeAction = new SessionInitializeAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				MainCarId = mainCarId,
				Scene = scene,
				CarModel = carModel,
				GameType = gameType,
				GameMode = gameMode,
				GameLogicType = gameLogicType,
				GameDifficulty = gameDifficulty,
				RoomType = roomType,
				EffectToUse = effectToUse,
				IsWatcher = isWatcher,
				IsPrivate = isPrivate,
				Date = date,
				AvailableSmoke = availableSmoke,
				AvailableNos = availableNos,
				AvailableEffect = availableEffect,
				LastSupplyUseTime = lastSupplyUseTime
			};
			actions.AddLast(sessionInitializeAction);
			StartCoroutine(sessionInitializeAction.Apply(this));
		}
	}

	/// <summary>
	/// Creates the next cone only when none exists. In time trial it goes one unit in front of the
	/// car, using "ConeMulti" for Drift War and "Cone" plus the difficulty otherwise. Multiplayer
	/// outside free mode places "ConeMulti" at the origin, tilted -90 degrees about x.
	/// </summary>
	internal void createCone()
	{
		if (!(nextCone != null))
		{
			if (gameLogicType == "time")
			{
				Vector3 position = playerCar.transform.position + playerCar.transform.forward;
				Quaternion identity = Quaternion.identity;
				if (isDriftWar)
				{
					GameObject conePrefab = Resources.Load<GameObject>("ConeMulti");
					nextCone = (GameObject)UnityEngine.Object.Instantiate(conePrefab, position, identity);
				}
				else
				{
					GameObject conePrefab = (GameObject)Resources.Load("Cone" + currentDifficulty);
					nextCone = (GameObject)UnityEngine.Object.Instantiate(conePrefab, position, identity);
				}
			}
			else if (gameLogicType == "multiplayer" & !isFreeMode)
			{
				GameObject conePrefab = Resources.Load<GameObject>("ConeMulti");
				nextCone = (GameObject)UnityEngine.Object.Instantiate(conePrefab, Vector3.zero, Quaternion.Euler(-90f, 0f, 0f));
			}
		}
	}

	/// <summary>
	/// Records and applies the start of the session.
	/// </summary>
	public void SessionStart()
	{
		if (!GameManager.IsFullReplay)
		{
			SessionStartAction sessionStartAction = new SessionStartAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime
			};
			actions.AddLast(sessionStartAction);
			StartCoroutine(sessionStartAction.Apply(this));
		}
	}

	/// <summary>
	/// Starts play for the current mode. Free and time trial release the lasers, and time trial
	/// spawns its first cone outside a replay. Controls are enabled only outside a replay, and
	/// every AI starts applying its input.
	/// </summary>
	internal void startGame()
	{
		switch (gameMode)
		{
		case GameMode.FreeMode:
		{
			foreach (LookAtTarget lookAtTarget in laserLookAtTarget)
			{
				lookAtTarget.target = null;
			}
			break;
		}
		case GameMode.TimetrialMode:
		{
			foreach (LookAtTarget lookAtTarget in laserLookAtTarget)
			{
				lookAtTarget.target = null;
			}
			if (!IsReplay)
			{
				InitializeTimeTrialMode.instance.spawnCone();
			}
			break;
		}
		case GameMode.PathMode:
			Debug.LogError(" =========================== ?????????????????? ");
			break;
		case GameMode.MultiplayerMode:
			InitializeMultiplayerTimeTrialMode.instance.StartMultiplayerMode();
			break;
		}
		RelayGUIInput.instance.enableControls = !IsReplay;
		skipIntroButton.gameObject.SetActive(false);
		for (int k = 0; k < NetworkRigidbody.all.Count; k++)
		{
			NetworkRigidbody networkRigidbody = NetworkRigidbody.all[k];
			if ((bool)networkRigidbody.ai)
			{
				networkRigidbody.ai.applyInput = true;
			}
		}
		if (gameLogicType == "time")
		{
			coneIcon.SetActive(true);
			timeIcon.SetActive(true);
			countLabel.gameObject.SetActive(true);
		}
		if (!isFreeMode && gameLogicType != "free")
		{
			timeLeftLabel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Records and applies a new value for the game time.
	/// </summary>
	public void SetTime(float gameTime)
	{
		if (!GameManager.IsFullReplay)
		{
			SetTimeAction setTimeAction = new SetTimeAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				GameTime = gameTime
			};
			actions.AddLast(setTimeAction);
			StartCoroutine(setTimeAction.Apply(this));
		}
	}

	/// <summary>
	/// The action runs to int.MaxValue, so it spans the rest of the replay.
	/// </summary>
	[PunRPC]
	public void ShowGameOver()
	{
		if (!GameManager.IsFullReplay)
		{
			ShowGameOverAction showGameOverAction = new ShowGameOverAction
			{
				TimeStart = CurrentTime,
				TimeEnd = int.MaxValue
			};
			actions.AddLast(showGameOverAction);
			StartCoroutine(showGameOverAction.Apply(this));
		}
	}

	/// <summary>
	/// Counts restartCounter down to 0 and broadcasts each value. Starting from 11, it sends 10 at
	/// once and then 9 down to 0 one second apart. With "cycle_map" set to "true" it stores the
	/// next track in the room and reloads with it; otherwise it reloads the current level.
	/// </summary>
	internal IEnumerator AutoRestart()
	{
		restartCounter--;
		photonView.RPC("UpdateRestartCounter", PhotonTargets.All, restartCounter);
		yield return new WaitForSeconds(1f);
		while (restartCounter > 0)
		{
			restartCounter--;
			photonView.RPC("UpdateRestartCounter", PhotonTargets.All, restartCounter);
			yield return new WaitForSeconds(1f);
		}
		string track = Application.loadedLevelName;
		string roomTrack = (string)PhotonNetwork.room.customProperties["gameTrack"];
		string cycleMap = (string)PhotonNetwork.room.customProperties["cycle_map"];
		if (cycleMap == "true")
		{
			track = TrackListData.GetNextTrack(roomTrack);
			ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
			hashtable["gameTrack"] = track;
			PhotonNetwork.room.SetCustomProperties(hashtable, null, NetworkLobby.UseWebRooms);
			photonView.RPC("ResetMultiLevel", PhotonTargets.All, PhotonNetwork.player, track);
		}
		else
		{
			photonView.RPC("ResetMultiLevelFast", PhotonTargets.All, PhotonNetwork.player, track);
		}
	}

	/// <summary>
	/// Hides the like button, records the like in GameData with the winner's ID and bundle (a fixed
	/// default when the winner has none), and sends IGotLike only to the winner.
	/// </summary>
	private void OnResultLike()
	{
		resultLikeButton.SetActive(false);
		if (winnerPlayer != null)
		{
			string winnerId = (string)winnerPlayer.customProperties["ID"];
			string winnerBundle = "com.sollanor.uaedrifting";
			if (winnerPlayer.customProperties.ContainsKey("bundle"))
			{
				winnerBundle = (string)winnerPlayer.customProperties["bundle"];
			}
			GameData.LikeUsed(winnerId, winnerBundle);
			photonView.RPC("IGotLike", winnerPlayer, PlayerPrefsWrapper.GetString("playerName", string.Empty), GameConfig.bundleIdentifier);
		}
	}

	/// <summary>
	/// Shortens a longer countdown to 3 and hides the restart and like buttons. It has no effect
	/// once the counter is 3 or lower.
	/// </summary>
	public void sendRestartGameRPC()
	{
		if (restartCounter > 3)
		{
			restartButton.gameObject.SetActiveRecursively(false);
			resultLikeButton.SetActive(false);
			restartCounter = 3;
		}
	}

	private IEnumerator _sendRestartGameRPC()
	{
		Debug.LogError("================================= is this used ================= ??????");
		yield break;
	}

	public void ToggleSiren()
	{
		ToggleSiren(rigidPlayer.sessionId);
	}

	/// <summary>
	/// Records and applies a siren switch for the car with this id.
	/// </summary>
	public void ToggleSiren(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			SirenButtonAction sirenButtonAction = new SirenButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(sirenButtonAction);
			StartCoroutine(sirenButtonAction.Apply(this));
		}
	}

	/// <summary>
	/// Only offline; the slow-motion action lasts 10 seconds.
	/// </summary>
	internal void SlowButtonClicked()
	{
		if (!GameManager.IsFullReplay && !PhotonNetwork.connected)
		{
			SlowButtonAction slowButtonAction = new SlowButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime + 10f
			};
			actions.AddLast(slowButtonAction);
			StartCoroutine(slowButtonAction.Apply(this));
		}
	}

	internal void slowInit()
	{
		slowmoButtonPC.gameObject.SetActive(false);
	}

	/// <summary>
	/// Switching always starts from zero elapsed time and a zero scale.
	/// </summary>
	internal void toggleSlowMo()
	{
		slowElapsedTime = 0f;
		isSlowMo = !isSlowMo;
		slowTimeScale = 0f;
		if (isSlowMo)
		{
			slowmoButton.MakeEnabled();
		}
	}

	internal void resetSlow()
	{
		slowmoButton.MakeEnabled();
		ppGuiSlow.progress = 100;
	}

	/// <summary>
	/// Shows the smoke count and loads the saved smoke colours in reverse order. Every swapped pair
	/// takes the alpha of the bar's previous first colour. With five colours, 0 swaps with 4 and 1
	/// with 3, and index 2 keeps its own alpha.
	/// </summary>
	internal void smokeInit()
	{
		smokeButtonPC.gameObject.SetActive(false);
		if (availableSmoke <= 0)
		{
			smokeButton.MakeDisabled();
			smokeButton.SetLabel("0");
		}
		else
		{
			smokeButton.MakeEnabled();
			smokeButton.SetLabel(availableSmoke.ToString());
		}
		float firstAlpha = 1f;
		if (ppGuiSmoke.colors != null && ppGuiSmoke.colors.Length > 0)
		{
			firstAlpha = ppGuiSmoke.colors[0].a;
		}
		ppGuiSmoke.colors = loadSmokeColors();
		for (int i = 0; i < ppGuiSmoke.colors.Length / 2; i++)
		{
			ppGuiSmoke.colors[i].a = firstAlpha;
			int mirrorIndex = ppGuiSmoke.colors.Length - i - 1;
			ppGuiSmoke.colors[mirrorIndex].a = firstAlpha;
			Color color = ppGuiSmoke.colors[i];
			ppGuiSmoke.colors[i] = ppGuiSmoke.colors[mirrorIndex];
			ppGuiSmoke.colors[mirrorIndex] = color;
		}
	}

	/// <summary>
	/// Shares NOS's gate and its tank size, so a smoke action lasts 5 + 5 = 10 seconds when
	/// nosTankMax is 5. The colours are stored in the action, so a replay uses the same ones.
	/// </summary>
	public void SmokeButtonClicked()
	{
		if (GameManager.IsFullReplay)
		{
			return;
		}
		if (nosIsDone)
		{
			int remainingSmoke = availableSmoke - consumedSmoke;
			if (remainingSmoke < 0)
			{
				return;
			}
			Color[] smokeColors = loadSmokeColors();
			float drainRate = 1f;
			float refillRate = 1f;
			SmokeButtonAction smokeButtonAction = new SmokeButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime + nosTankMax / refillRate + nosTankMax / drainRate,
				CarId = rigidPlayer.sessionId,
				Colors = smokeColors
			};
			actions.AddLast(smokeButtonAction);
			StartCoroutine(smokeButtonAction.Apply(this));
			if (PhotonNetwork.connected)
			{
				PhotonView view = GetComponent<PhotonView>();
				if (view != null && view.isMine && smokeColors == null)
				{
					smokeColors = loadSmokeColors();
				}
			}
		}
	}

	private void disableSmokeButton()
	{
		smokeButtonDisabled = true;
		smokeButton.MakeDisabled();
	}

	/// <summary>
	/// The label never shows less than 0, even if consumption is higher.
	/// </summary>
	public void AddSmoke(int count)
	{
		availableSmoke += count;
		int remainingSmoke = availableSmoke - consumedSmoke;
		if (remainingSmoke < 0)
		{
			remainingSmoke = 0;
		}
		smokeButton.SetLabel(remainingSmoke.ToString());
	}

	/// <summary>
	/// Re-arms smoke and stops the car's smoke processing when the car has one.
	/// </summary>
	internal void resetSmoke()
	{
		smokeButton.MakeEnabled();
		ppGuiSmoke.progress = 100;
		smokeIsDone = true;
		smokeInUse = false;
		if (carSmoke != null)
		{
			carSmoke.process = false;
		}
	}

	/// <summary>
	/// Decodes the Base64 "SmokeColor" preference into colours, or uses the built-in five when it
	/// is empty. On a decoding failure the error is logged and null is returned.
	/// </summary>
	internal Color[] loadSmokeColors()
	{
		Color[] colors = null;
		try
		{
			string encodedColors = EncryptedPlayerPrefs.GetString("SmokeColor", string.Empty);
			if (string.IsNullOrEmpty(encodedColors))
			{
				colors = new Color[5]
				{
					new Color(0.3019608f, 0.8235294f, 0f, 0.7529412f),
					new Color(0.59607846f, 0.9137255f, 0.5372549f, 0.7254902f),
					new Color(1f, 1f, 1f, 0.6784314f),
					new Color(1f, 0.20784314f, 0.20784314f, 0.49019608f),
					new Color(1f, 0f, 0f, 0.39215687f)
				};
			}
			else
			{
				byte[] data = Convert.FromBase64String(encodedColors);
				colors = utiles.DeserializeColor(data);
			}
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
		}
		return colors;
	}

	/// <summary>
	/// Waits until the session's logic type is set, so the cone action is applied with the mode
	/// known.
	/// </summary>
	[PunRPC]
	internal IEnumerator SpawnCone(Vector3 position, Vector3 direction)
	{
		if (GameManager.IsFullReplay)
		{
			yield break;
		}
		while (string.IsNullOrEmpty(gameLogicType))
		{
			yield return null;
		}
		SpawnConeAction spawnConeAction = new SpawnConeAction
		{
			TimeStart = CurrentTime,
			TimeEnd = CurrentTime,
			Pos = position,
			Up = direction
		};
		actions.AddLast(spawnConeAction);
		StartCoroutine(spawnConeAction.Apply(this));
	}

	/// <summary>
	/// Records a 20-second supply action for the player's car.
	/// </summary>
	public void ToggleSupply()
	{
		Debug.Log("ToggleSupply clicked");
		if (!GameManager.IsFullReplay)
		{
			SupplyButtonAction supplyButtonAction = new SupplyButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime + 20f,
				CarId = rigidPlayer.sessionId
			};
			actions.AddLast(supplyButtonAction);
			StartCoroutine(supplyButtonAction.Apply(this));
		}
	}

	/// <summary>
	/// With no supply spawn points, the button is shown and never updated. Otherwise, once a
	/// second, it shows the refill percentage and unpadded hours:minutes:seconds until ready.
	/// Unlike the portal loop, it marks the button ready without fetching server time again.
	/// </summary>
	internal IEnumerator refreshSupply()
	{
		if (SupplySpawnPoint.all.Count == 0)
		{
			supplyButton.SetActive(true);
			yield break;
		}
		supplyButton.SetActive(true);
		int staytime = supplyRefillTime;
		bool ready = false;
		while (true)
		{
			float supplyRefillProgress = (float)(NetworkLobby.ServerTime - lastSupplyUseTime) / 1000f / (float)staytime * 100f;
			if (supplyRefillProgress >= 100f)
			{
				supplyRefillProgress = 100f;
				utiles.enableChildrenByName(supplyButton.transform, true, "icon");
				supplyButton.collider.enabled = true;
				supplyLabel.color = Color.red;
				supplyLabel.text = "Ready";
				ready = true;
			}
			else
			{
				supplyLabel.color = Color.white;
				utiles.enableChildrenByName(supplyButton.transform, false, "icon");
				supplyButton.collider.enabled = false;
				float secondsLeft = (int)((long)staytime - (NetworkLobby.ServerTime - lastSupplyUseTime) / 1000);
				int hours = (int)(secondsLeft / 3600f);
				secondsLeft %= 3600f;
				int minutes = (int)(secondsLeft / 60f);
				int seconds = (int)(secondsLeft % 60f);
				supplyLabel.text = hours + ":" + minutes + ":" + seconds;
			}
			supplyProgress.progress = (int)supplyRefillProgress;
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Must run while the wheels are undamaged, because ResetTyreBurst restores these values.
	/// </summary>
	internal void InitTyreBurst()
	{
		wfl_maxHealth = carControl.WheelFL.health;
		wfr_maxHealth = carControl.WheelFR.health;
		wrl_maxHealth = carControl.WheelRL.health;
		wrr_maxHealth = carControl.WheelRR.health;
	}

	internal void ResetTyreBurst()
	{
		tyreBurst1 = false;
		tyreBurst2 = false;
		tyreBurst3 = false;
		tyreBurst4 = false;
		if (carControl == null)
		{
			Debug.LogError("================ not able to find car");
			return;
		}
		carControl.WheelFL.health = wfl_maxHealth;
		carControl.WheelFR.health = wfr_maxHealth;
		carControl.WheelRL.health = wrl_maxHealth;
		carControl.WheelRR.health = wrr_maxHealth;
		// Iterates over a copy, so anything a puncher's Reset adds to or removes from
		// carTyrePuncher.all does not shift the loop.
		if (carTyrePuncher.all.Count > 0)
		{
			List<carTyrePuncher> punchers = new List<carTyrePuncher>(carTyrePuncher.all);
			for (int i = 0; i < punchers.Count; i++)
			{
				carTyrePuncher puncher = punchers[i];
				puncher.Reset();
			}
		}
	}

	/// <summary>
	/// Unlike car samples, each tyre sample gets a new node with no pooling.
	/// </summary>
	internal void recordTyreHealth()
	{
		if (recordable && !(carControl == null))
		{
			TyreHealthAction tyreHealthAction = new TyreHealthAction();
			tyreHealthAction.TimeStart = CurrentTime;
			tyreHealthAction.TimeEnd = tyreHealthAction.TimeStart + recordTyreHealthInterval;
			tyreHealthAction.wfl_health = carControl.WheelFL.health;
			tyreHealthAction.wfr_health = carControl.WheelFR.health;
			tyreHealthAction.wrl_health = carControl.WheelRL.health;
			tyreHealthAction.wrr_health = carControl.WheelRR.health;
			actions.AddLast(new LinkedListNode<GameAction>(tyreHealthAction));
		}
	}

	public void ToggleVanish()
	{
		ToggleVanish(rigidPlayer.sessionId);
	}

	/// <summary>
	/// Records and applies a vanish switch for the car with this id.
	/// </summary>
	public void ToggleVanish(int carId)
	{
		if (!GameManager.IsFullReplay)
		{
			VanishButtonAction vanishButtonAction = new VanishButtonAction
			{
				TimeStart = CurrentTime,
				TimeEnd = CurrentTime,
				CarId = carId
			};
			actions.AddLast(vanishButtonAction);
			StartCoroutine(vanishButtonAction.Apply(this));
		}
	}
}
