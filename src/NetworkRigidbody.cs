/*
 * Keeps a Photon-networked car's rigidbody and driver inputs in step between clients, and sets up
 * the car's driver model, flag, name label, collision sparks and RPC-driven extras. The owning
 * client writes pose, velocities, packed inputs, a send time and a message counter in
 * OnPhotonSerializeView. Other clients read these into m_State and lastCarInput. FixedUpdate then
 * dead-reckons from that state and pulls the local rigidbody toward it with velocity-change forces
 * and torque, or blends it directly when the error is large. Each instance joins the static list
 * all in Awake and leaves it in OnDestroy, and Get searches that list by owner. With no Photon
 * connection, Awake sets the car up locally and disables the component, so no network smoothing
 * runs.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class NetworkRigidbody : Photon.MonoBehaviour
{
    /// <summary>
    /// Bit flags stored together in playerType, so a car can hold several roles at once; for
    /// example a local human car with IsPlayer and IsMine set stores 1 | 8 = 9.
    /// </summary>
    public enum PlayerType
    {
        None,
        Player = 1,
        AI = 2,
        MultiPlayer = 4,
        IsMine = 8,
    }
    public int likes;
    private int playerType;
    public bool IsPlayerDebug;
    public bool IsAIDebug;
    public bool IsMultiplayerDebug;
    public int sessionId;
    public bool IsMineDebug;
    public int networkGroupDebug;
    /// <summary>
    /// Each Is* property tests, sets or clears one bit of playerType; clearing uses AND with the
    /// inverted mask, so the other flags are left unchanged.
    /// </summary>
    public bool IsPlayer { get { return (playerType & (int)PlayerType.Player) != 0; } set { if (value) playerType |= (int)PlayerType.Player; else playerType &= ~(int)PlayerType.Player; } }
    public bool IsAI { get { return (playerType & (int)PlayerType.AI) != 0; } set { if (value) playerType |= (int)PlayerType.AI; else playerType &= ~(int)PlayerType.AI; } }
    public bool IsMultiplayer { get { return (playerType & (int)PlayerType.MultiPlayer) != 0; } set { if (value) playerType |= (int)PlayerType.MultiPlayer; else playerType &= ~(int)PlayerType.MultiPlayer; } }
    public bool IsMine { get { return (playerType & (int)PlayerType.IsMine) != 0; } set { if (value) playerType |= (int)PlayerType.IsMine; else playerType &= ~(int)PlayerType.IsMine; } }
    public bool sendVel = true;
    private int oneTimeDone = 0;
    /// <summary>
    /// Registry of every live instance: Awake adds the instance and OnDestroy removes it. Get and
    /// any other lookup by player depend on this list.
    /// </summary>
    public static List<NetworkRigidbody> all = new List<NetworkRigidbody>();
    public PhotonPlayer _owner;
    public PhotonPlayer owner
    {
        get
        {
            return _owner;
        }
        // Setting the owner also copies the player's name into playerId. A floating name label is
        // created only for cars owned by someone other than the local player, and only in free
        // mode, watcher mode or when a football controller exists.
        set
        {
            _owner = value;
            playerId = _owner.name;
            bool haveName = false;
            if (session.isFreeMode || session.isWatcher)
                haveName = true;
            else if (FootballGameController.Instance != null)
                haveName = true;
            else
                haveName = false;

            if (haveName && PhotonNetwork.player != owner)
            {
                GameObject namePrefab = (GameObject)Resources.Load("PlayerName");
                GameObject label = null;
                if (namePrefab != null)
                {
                    label = (GameObject)GameObject.Instantiate(namePrefab, new Vector3(0f, 0f, 0f), new Quaternion(0f, 0f, 0f, 0f));
                    // The label is attached to a "NamePoint" child if there is one, otherwise to
                    // "CoM", and is then zeroed to sit exactly on that anchor.
                    Transform labelParent = utiles.findChildByName<Transform>(this.transform, "NamePoint");
                    if (labelParent == null)
                        labelParent = utiles.findChildByName<Transform>(this.transform, "CoM");
                    if (labelParent != null)
                    {
                        label.transform.SetParent(labelParent);
                        label.transform.localPosition = new Vector3();
                        label.transform.localRotation = new Quaternion();
                        // The text component is searched across the whole car hierarchy, which now
                        // includes the new label. When it is found, it is also handed to CarLOD.
                        UILabel ppNameLabel = utiles.findChildByName<UILabel>(this.transform, "ppname");
                        if (ppNameLabel != null)
                        {
                            ppNameLabel.text = playerId;
                            CarLOD carLOD = this.gameObject.GetComponent<CarLOD>();
                            if (carLOD != null)
                                carLOD.playerName = ppNameLabel;
                        }
                    }
                }
            }

        }
    }
    public string playerId;
    public CarControl carControl;
    internal CarSettings carSettings;
    /// <summary>
    /// Static counter shared by all cars; only the connected path of Awake takes a value from it,
    /// so myId numbers networked cars in creation order.
    /// </summary>
    private static int id = 0;
    private int myId;
    bool freezeByDelay = false;
    Vector3 freezByDelayPos;
    Quaternion freezByDelayRot;
    private int snowmanBusted = 0;
    private int hatsOff = 0;
    public Transform lastConeTransform;
    public int ConeCollectedDebug;
    private int coneCollected = 0;
    private int coneSpreeCount = 0;
    private double rallyTime = 0;

    public float coneValue;
    public string itemCollected;
    public bool debug = false;

    /// <summary>
    /// m_State holds the latest accepted remote snapshot; m_PrevState holds the one before it, used
    /// to estimate timestampCorrection. Both are filled only on receiving clients.
    /// </summary>
    private State m_State = new State();
    private State m_PrevState = new State();
    private bool m_HasState;
    private bool m_HasPrevState;

    private int m_msgCount = 0;
    internal struct CarInput
    {
        internal float motorInput;
        internal float steerInput;
        internal int gearInput;
        internal float brakeInput;
        internal float handbrakeInput;
        internal bool flagOut;
        internal bool honkHorn;
        internal bool lightsOn;
        internal bool hazardsOn;
        internal bool sirenOn;
        internal bool visible;
    }
    /// <summary>
    /// Inputs from the last accepted packet. FixedUpdate reapplies them every step, and a rejected
    /// stale packet restores them after its decoded values were written.
    /// </summary>
    private CarInput lastCarInput = new CarInput { };
    private int m_lastMsg = 0;

    internal struct State
    {
        /// <summary>
        /// timeProcess is the time elapsed since the snapshot was accepted, timestampCln the local
        /// receive time, timestampSrv the sender's level time, and timestampCorrection the
        /// half-difference between send and receive spacing of consecutive packets.
        /// </summary>
        internal double timeProcess;
        internal double timestampCln;
        internal double timestampSrv;
        internal double timestampCorrection;

        internal Vector3 pos;
        internal Vector3 velocity;
        internal Quaternion rot;
        internal Vector3 angularVelocity;
    }

    public double m_InterpolationBackTime = 0.2;
    public double m_ExtrapolationLimit = 0.5;

    public bool sparkFlag = true;

    private PlateData plateData = new PlateData();

    AttachPlate plate;

    bool freez = false;
    Vector3 freezPos;
    Quaternion freezRot;


    public FootballTeam lastFootballEntranceTouch;
    public FootballTeam footballTeam; // current FB Player team

    // ai
    internal AI4EdyVehiclePhysics ai;

    // racers
    public string CarId = string.Empty;
    public string CarName = string.Empty;
    public int CarIconIndex;
    internal Texture2D faceImage;

    CarLOD carLOD;

    GameObject sparkModel;

    int groundLayer;
    int ballLayer;
    int raceLayer;
    int groundouterLayer;
    int noCollisionSpark;

    GameSession session;

    public string country;

    private Tiger tiger;

    private Lights light;

    private int compressedInput1;
    private int compressedInput2;

    private float hasOwnerElapsed;

    public DriftOnlineMatch driftOnlineMatch = new DriftOnlineMatch();

    /// <summary>
    /// Linear scan of all that returns the first car whose owner equals the given player, or null
    /// when no car matches.
    /// </summary>
    public static NetworkRigidbody Get(PhotonPlayer player)
    {
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].owner == player)
                return all[i];
        }
        return null;
    }

    // awake
    private void Awake()
    {
        // Components the collision and spark code depends on are fetched here, and AllSpark,
        // Airborne and SmokeTrigger are added when they are missing, so later code can use them
        // without null checks.
        session = GameSession.instance;
        ai = GetComponent<AI4EdyVehiclePhysics>();

        allSpark = GetComponent<AllSpark>();
        if (allSpark == null)
            allSpark = gameObject.AddComponent<AllSpark>();

        airBorne = GetComponent<Airborne>();
        if (airBorne == null)
            airBorne = gameObject.AddComponent<Airborne>();

        smokeTrigger = GetComponent<SmokeTrigger>();
        if (smokeTrigger == null)
            smokeTrigger = gameObject.AddComponent<SmokeTrigger>();


        carLOD = GetComponent<CarLOD>();

        // Layer indices are cached once; OnCollisionEnter compares against them to decide which
        // contacts produce sparks.
        groundLayer = LayerMask.NameToLayer("ground");
        ballLayer = LayerMask.NameToLayer("soccerball");
        raceLayer = LayerMask.NameToLayer("race");
        groundouterLayer = LayerMask.NameToLayer("Groundouter");
        noCollisionSpark = LayerMask.NameToLayer("Ignore Collision Sparks");

        sparkModel = (GameObject)Resources.Load("sparksParticles", typeof(GameObject));
        all.Add(this);

        // Offline branch: the car is set up entirely from local preferences, the component is
        // disabled and Awake returns early. The network-only setup below, such as the id, group 10
        // and CarSmoke, is skipped.
        if (PhotonNetwork.connected == false)
        {
            NumbersPlatesPrefabs prefabsPlate = FindObjectOfType(typeof(NumbersPlatesPrefabs)) as NumbersPlatesPrefabs;
            if (prefabsPlate)
                prefabsPlate.LinkToCar(this.gameObject, NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate);

            this.enabled = false;
            IsMine = true;
            string currentScene = Application.loadedLevelName;
            // No driver model is spawned in garage scenes.
            if (!NetworkChecker.IsGarage(currentScene))
            {
                createRacer(PlayerPrefsWrapper.GetInt("SelectedDriver", 0));
            }
            country = PlayerPrefsWrapper.GetString("car_CountryCode");
            // The country code comes from the car preference first and falls back to the encrypted
            // "Country" preference, then to ConfigFile.defaultFlag.
            if (string.IsNullOrEmpty(country))
            {
                country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
            }
            StartCoroutine(SetFlagTo(country));

            String bodyM = DriverCustomizer.DriverBodyTexture;
            String helmetM = PlayerPrefsWrapper.GetString("driver_helmet_texture", "standardhelmet");
            String flatM = "theme1/HD/flags/flag_" + country;
            PrepareRacer prc1 = gameObject.GetComponentInChildren<PrepareRacer>();
            if (prc1 != null)
                prc1.Init(bodyM, string.Empty, helmetM, flatM);

            return;
        }

        myId = id;
        id++;
        oneTimeDone = 0;
        carControl = GetComponent<CarControl>();
        carSettings = GetComponent<CarSettings>();
        plate = gameObject.GetComponentInChildren<AttachPlate>();
        // Photon interest group 10 is set both here and in OnPhotonInstantiate.
        photonView.group = 10;
        gameObject.AddComponent<CarSmoke>();
    }

    void Start()
    {
        // Start repeats the offline shortcut, so an offline car stays disabled and marked as the
        // local player's.
        if (!PhotonNetwork.connected)
        {
            IsMine = true;
            enabled = false;
            return;
        }

        if (carControl == null)
        {
            carControl = GetComponent<CarControl>();
        }

        if (carSettings == null )
        {
            carSettings = GetComponent<CarSettings>();
        }

        //---change behavior/color of dirts based on environment---//
        bool sand = SceneParameters.ParamExist("Snow");
        bool snow = SceneParameters.ParamExist("Sand");
        utiles.enableChildrenByName(gameObject.transform, sand || snow, "Projector_Dirt");
        if (sand || snow)
        {
            Projector dirt = utiles.findChildByName<Projector>(gameObject.transform, "Projector_Dirt");
            if (dirt != null && dirt.material != null)
            {
                if (sand)
                {
                    Color color = (Color)SceneParameters.ParamValue("Snow", ParamError.DebugError);
                    dirt.material.color = color;
                }
                else if (snow)
                {
                    Color color = (Color)SceneParameters.ParamValue("Sand", ParamError.DebugError);
                    dirt.material.color = color;
                }
                else
                    dirt.material.color = new Color32(204, 120, 66, 200);
            }
               
        }
    }



    /// <summary>
    /// Photon calls this when the object is network-instantiated; it adds FlameCreator on every
    /// client that receives the object.
    /// </summary>
    private void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        photonView.group = 10;

        gameObject.AddComponent<FlameCreator>();
    }

    /// <summary>
    /// Coroutine that does work only on the owning client. IsPlayer must already be set when it
    /// runs, because the display name, number plate, driver model, textures and flag setup all
    /// depend on it. Assigning owner here never creates a name label, because the owner is the
    /// local player.
    /// </summary>
    public IEnumerator SetMultiplayerInfo()
    {

        if (photonView.isMine == true)
        {
            IsMine = true;
			owner = PhotonNetwork.player;
            if (IsPlayer)
            {
                name = PlayerPrefsWrapper.GetString("playerName");
            }
            

            country = PlayerPrefsWrapper.GetString("car_CountryCode");
            if (string.IsNullOrEmpty(country))
            {
                country = EncryptedPlayerPrefs.GetString("Country", ConfigFile.defaultFlag);
            }
            if (IsPlayer)
            {
                if (NumbersPlatesPrefabs.instance)
                    NumbersPlatesPrefabs.instance.LinkToCar(this.gameObject, NumberPlateSetter.player_Area_plate, NumberPlateSetter.player_code_plate, NumberPlateSetter.player_number_plate);

                createRacer(PlayerPrefsWrapper.GetInt("SelectedDriver", 0));
                String bodyM = DriverCustomizer.DriverBodyTexture;
                String helmetM = PlayerPrefsWrapper.GetString("driver_helmet_texture", "standardhelmet");
                String flatM = "theme1/HD/flags/flag_" + country;
                PrepareRacer prc1 = gameObject.GetComponentInChildren<PrepareRacer>();
                if (prc1 != null)
                    prc1.Init(bodyM, string.Empty, helmetM, flatM);
                else
                    Debug.LogError("PrepareRacer is null");

                String npn = string.Empty;
                // Each SetTextureFromPlayerPref child loads its texture from local preferences, so
                // only the owner's view of its own car gets these textures here.
                SetTextureFromPlayerPref[] setTexturesFromPlayerPref = gameObject.GetComponentsInChildren<SetTextureFromPlayerPref>();
                for (int fvCounter = 0; fvCounter < setTexturesFromPlayerPref.Length; fvCounter++)
                {
                    SetTextureFromPlayerPref stextPlayerPref = setTexturesFromPlayerPref[fvCounter];
                    if (stextPlayerPref)
                        stextPlayerPref.LoadLocal();
                }


            }
        }
        yield return null;
    }

    /// <summary>
    /// RPC that queues a named event on the Tiger child, found lazily on first use; the call does
    /// nothing if no Tiger exists.
    /// </summary>
    [PunRPC]
    private void syncTigerEvent(string eventName)
    {
        if (tiger == null)
        {
            tiger = gameObject.GetComponentInChildren<Tiger>();
        }
        if (tiger)
        {
            tiger.Events.Add(eventName);
        }
    }

    /// <summary>
    /// When connected, only the owner may teleport, and the RPC goes to all clients, the sender
    /// included, so every copy moves at once. Offline, the move is applied directly.
    /// </summary>
    public void Teleport(Vector3 pos, Quaternion rot)
    {
        if (PhotonNetwork.connected)
        {
            if (!photonView.isMine)
            {
                return;
            }
            photonView.RPC("teleportRPC", PhotonTargets.All, pos, rot);

        }
        else
        {
            transform.position = pos;
            transform.rotation = rot;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }

    }

    [PunRPC]
    private void teleportRPC(Vector3 pos, Quaternion rot)
    {
        transform.position = pos;
        transform.rotation = rot;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        // DontGoThroughThings gets the new position as its previous position, so its stored
        // position matches the teleport target rather than the pre-teleport spot.
        DontGoThroughThings dontGoThroughThings = GetComponent<DontGoThroughThings>();
        if (dontGoThroughThings)
        {
            dontGoThroughThings.previousPosition = pos;
        }
    }

    /// <summary>
    /// Driver index 1 selects the "Footballracer" prefab and any other value selects "Racer". The
    /// instance is parented to the "RacerSeatPosition" child and uses the prefab's own position,
    /// rotation and scale as its local offsets.
    /// </summary>
    public void createRacer(int driver)
    {
        Transform position = transform.FindChild("RacerSeatPosition");
        if (position == null)
        {
            Debug.LogError("Racer seat position not found.");
            return;
        }
        String d = "Racer";
        if (driver == 1)
            d = "Footballracer";
        GameObject racerInstance = null;
        GameObject racer = (GameObject)Resources.Load(d);
        if (racer != null && position != null)
            racerInstance = (GameObject)GameObject.Instantiate(racer, racer.transform.position, racer.transform.rotation);

        racerInstance.transform.parent = position.transform;
        racerInstance.transform.localPosition = racer.transform.position;
        racerInstance.transform.localRotation = racer.transform.rotation;
        racerInstance.transform.localScale = racer.transform.localScale;
    }

    public void SetHonkHorn()
    {
        carControl.honkHorn = true;
    }

    public void SetFlagOut()
    {
        carControl.flagOut = true;

        StartCoroutine(SetFlagTo(country));

    }

    /// <summary>
    /// Polls every 0.5 seconds until a "pole" child exists, so the flag can be applied after the
    /// racer model is spawned; the coroutine keeps waiting for as long as no pole appears.
    /// </summary>
    IEnumerator SetFlagTo(String _flag)
    {
        SkinnedMeshRenderer poleMeshRenderer = null;
        Transform pole = utiles.findChildByName<Transform>(this.transform, "pole");
        while (pole == null)
        {
            yield return new WaitForSeconds(0.5f);
            pole = utiles.findChildByName<Transform>(this.transform, "pole");
        }

        if (pole != null)
            poleMeshRenderer = pole.GetComponent<SkinnedMeshRenderer>();

        // A new Unlit/Texture material is built for each call and given the flag texture loaded
        // from "theme1/HD/flags/flag_" plus the country code.
        Material poleMat = new Material(Shader.Find("Unlit/Texture"));

        Texture2D flag = (Texture2D)Resources.Load("theme1/HD/flags/flag_" + _flag, typeof(Texture2D));
        poleMat.mainTexture = flag;

        if (poleMat != null && poleMeshRenderer != null)
            poleMeshRenderer.renderer.material = poleMat;

    }

    public void SetLightsOn()
    {
        carControl.lightsOn = true;
    }

    public void SetSirenOn()
    {
        carControl.sirenOn = true;
    }

    public void SetHazardsOn()
    {
        carControl.hazardsOn = true;
    }

    public void Pause()
    {

    }

    public void Resume()
    {

    }

    /// <summary>
    /// Clears the AI input flag, the driver inputs and the rigidbody velocities. Race statistics
    /// are cleared only when resetStats is true. Lights is looked up lazily and reset when present.
    /// </summary>
    internal void Reset(bool resetStats)
    {
        if (ai)
        {
            ai.applyInput = false;
        }
        if (carControl == null)
        {
            carControl = GetComponent<CarControl>();
        }
        carControl.motorInput = 0;
        carControl.steerInput = 0;
        carControl.brakeInput = 0;
        carControl.handbrakeInput = 0;
        carControl.flagOut = false;
        carControl.honkHorn = false;
        carControl.lightsOn = false;
        carControl.sirenOn = false;
        if (resetStats)
        {
            ConeCollected = 0;
            coneValue = 0;
            HatsOff = 0;
            ConeSpreeCount = 0;
            likes = 0;
            RallyTime = 0;
            SnowmanBusted = 0;
        }

        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        if (light == null)
        {
            light = GetComponent<Lights>();
        }
        if (light != null)
        {
            light.Reset();
        }
    }

    /// <summary>
    /// RPC that forwards "FireToggle" to every component on the car; DontRequireReceiver means
    /// nothing happens if none handles it.
    /// </summary>
    [PunRPC]
    private void fireToggle()
    {
        gameObject.SendMessage("FireToggle", SendMessageOptions.DontRequireReceiver);
    }

    public int SnowmanBusted
    {
        get { return snowmanBusted; }
        set { snowmanBusted = value; }
    }

    public int HatsOff
    {
        get { return hatsOff; }
        set { hatsOff = value; }
    }

    public int ConeCollected
    {
        get { return coneCollected; }
        set { coneCollected = value; }
    }

    public int ConeSpreeCount
    {
        get { return coneSpreeCount; }
        set { coneSpreeCount = value; }
    }


    public double RallyTime
    {
        get { return rallyTime; }
        set { rallyTime = value; }
    }

    // when con collected but by me, playCount is to show how many player should see this event 
    //
    public void ConeIsCollectedByMe(int playerCount)
    {
        if (NetworkLobby.IsMultiplayer())
        {

            DriftOnlineConeCollect driftOnlineConeCollect = new DriftOnlineConeCollect
            {
                CollectedByMe = true,
                PlayerCount = PhotonNetwork.playerList.Length
            };
            if(playerCount>1) // there is more than one player in arena
                driftOnlineMatch.PlayConeCollected.Add(driftOnlineConeCollect);
        }
    }

    // play from network
    public void ConeIsCollectedByOther( int playerCount)
    {

        if (NetworkLobby.IsMultiplayer())
        {
            DriftOnlineConeCollect driftOnlineConeCollect = new DriftOnlineConeCollect
            {
                PlayerCount = PhotonNetwork.playerList.Length
            };
            if(playerCount>1)
                driftOnlineMatch.PlayConeCollected.Add(driftOnlineConeCollect);
        }
    }

    void FixedUpdate()
    {
        // Every three seconds of fixed time, a connected car whose owner is no longer in the
        // Photon player list is destroyed, which also removes it from all through OnDestroy.
        hasOwnerElapsed += Time.fixedDeltaTime;
        if (hasOwnerElapsed > 3f)
        {
            hasOwnerElapsed = 0;
            if (PhotonNetwork.connected)
            {
                int ownerIndex = Array.IndexOf(PhotonNetwork.playerList, owner);
                if (ownerIndex == -1)
                {
                    Debug.LogError("================ car " + this.gameObject.name + " has no owner =========== " );
                    Destroy(this.gameObject);
                    return;
                }
            }
        }

        // The Debug fields only mirror internal state so it can be watched in the inspector.
        IsPlayerDebug = IsPlayer;
        IsAIDebug = IsAI;
        IsMineDebug = IsMine;
        IsMultiplayerDebug = IsMultiplayer;
        ConeCollectedDebug = coneCollected;
        networkGroupDebug = photonView.group;
        // An active freez pins the car to freezPos and freezRot and skips all network smoothing.
        if (freez)
        {
            transform.localPosition = freezPos;
            transform.localRotation = freezRot;

            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            return;
        }
        // The owner doesn't get the buffers and therefore doesn't need to extrapolate
        if (photonView.isMine == true)
        {
            return;
        }
        if (m_HasState == false)
        {
            return;
        }

        if (freezeByDelay == false)
        {
            // The car freezes when more than two seconds have passed since the last accepted
            // packet arrived. For example, a packet received at level time 30.0 freezes the car at
            // 32.1, and it stays at the pose recorded here.
            freezeByDelay = Time.timeSinceLevelLoad - m_State.timestampCln > 2;
            if (freezeByDelay)
            {
                Debug.Log("freezeByDelay");
                freezByDelayPos = rigidbody.position;
                freezByDelayRot = rigidbody.rotation;
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
                return;
            }
        }
        else
        {
            transform.localPosition = freezByDelayPos;
            transform.localRotation = freezByDelayRot;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;

            // While frozen, the pose is held each step. The first step after a new packet arrives
            // clears the freeze and jumps straight to the received state.
            freezeByDelay = Time.timeSinceLevelLoad - m_State.timestampCln > 2;
            if (freezeByDelay == false)
            {
                transform.localPosition = m_State.pos;
                transform.localRotation = m_State.rot;
                rigidbody.velocity = m_State.velocity;
                rigidbody.angularVelocity = m_State.angularVelocity;
            }
            return;
        }

        // The remote car's CarControl is fed the last accepted inputs every step, so wheel and
        // effect behaviour matches the sender between packets.
        carControl.motorInput = lastCarInput.motorInput;
        carControl.steerInput = lastCarInput.steerInput;
        carControl.gearInput = lastCarInput.gearInput;
        carControl.brakeInput = lastCarInput.brakeInput;
        carControl.handbrakeInput = lastCarInput.handbrakeInput;
        carControl.flagOut = lastCarInput.flagOut;
        carControl.honkHorn = lastCarInput.honkHorn;
        carControl.lightsOn = lastCarInput.lightsOn;
        carControl.hazardsOn = lastCarInput.hazardsOn;
        carControl.sirenOn = lastCarInput.sirenOn;
        carControl.visible = lastCarInput.visible;


        m_State.timeProcess += Time.fixedDeltaTime;

        // Dead reckoning: the snapshot position is advanced by its velocity over the time since
        // receipt plus the clock correction. For example, pos x 0, velocity x 10, timeProcess 0.1
        // and correction -0.025 give x = 0.75.
        Vector3 currentPos = m_State.pos + m_State.velocity * (float)(m_State.timeProcess + m_State.timestampCorrection);
        Vector3 followMarker = rigidbody.position + rigidbody.velocity * Time.fixedDeltaTime;
        Vector3 followMarkerFuture = rigidbody.position + rigidbody.velocity;
        // followMarkerPast and followMarkerFuture both look one second ahead: one from the
        // received state, one from the local rigidbody. Their gap adds a velocity-matching term
        // scaled by 0.1.
        Vector3 followMarkerPast = m_State.pos + m_State.velocity * (float)(m_State.timeProcess + m_State.timestampCorrection + 1);

        Vector3 positionError = (currentPos - followMarker) * 0.25f;
        Vector3 positionError2 = (followMarkerPast - followMarkerFuture) * 0.1f;
        float distance = (currentPos - rigidbody.position).magnitude;
        // A gap of more than five metres skips the force-based correction. Position and rotation
        // are blended directly by fixedDeltaTime * 10 (0.2 at a 0.02 s step), and the received
        // velocities are copied.
        if (distance > 5)
        {
            transform.position = Vector3.Slerp(rigidbody.position, currentPos, Time.fixedDeltaTime * 10);
            Quaternion currentRot = m_State.rot;
            Quaternion followRot = Quaternion.Euler(transform.localEulerAngles);
            rigidbody.rotation = Quaternion.Slerp(followRot, currentRot, Time.fixedDeltaTime * 10);
            rigidbody.velocity = m_State.velocity;
            rigidbody.angularVelocity = m_State.angularVelocity;
            return;
        }

        // VelocityChange ignores mass, so a quarter of the one-step position error plus the
        // velocity term is added to the velocity directly.
        rigidbody.AddForce((positionError + positionError2), ForceMode.VelocityChange);


        Quaternion targetRotation = m_State.rot;
        Quaternion currentRotation = Quaternion.Euler(transform.localEulerAngles);

        Quaternion deltaRotation1 = Quaternion.Euler(m_State.angularVelocity * Time.fixedDeltaTime);
        Quaternion deltaRotation = Quaternion.Euler(rigidbody.angularVelocity * Time.fixedDeltaTime);

        // Both rotations are advanced one step, the received one by its angular velocity and the
        // local one by the rigidbody's; their relative rotation is the error.
        Quaternion rotationPast = targetRotation * deltaRotation1; // predict the next rotation. authoritative
        Quaternion rotationFuture = currentRotation * deltaRotation; // current has been set with rigidbody

        Quaternion rotationError = Quaternion.Inverse(rotationPast) * rotationFuture;
        Vector3 positionError22 = rotationError.eulerAngles;
        // Euler angles come back in 0 to 360, so values above 180 are shifted to the negative
        // side; for example 350 becomes -10.
        if (positionError22.x > 180)
            positionError22.x -= 360;
        if (positionError22.y > 180)
            positionError22.y -= 360;
        if (positionError22.z > 180)
            positionError22.z -= 360;

        // Only the yaw part of the one-step error is kept; it is tested against 45 degrees below.
        positionError22.z = positionError22.x = 0;

        Vector3 angularPositionError = positionError22 * -0.1f;

        // The same comparison projected nine steps ahead, so slow drifts show up as larger angles.
        Quaternion rotationPast2 = targetRotation * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1 * deltaRotation1; // predict the next rotation. authoritative
        Quaternion rotationFuture2 = currentRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation * deltaRotation; // current has been set with rigidbody

        Quaternion rotationError2 = Quaternion.Inverse(rotationPast2) * rotationFuture2;
        Vector3 rotationError2Euler = rotationError2.eulerAngles;
        if (rotationError2Euler.x > 180)
            rotationError2Euler.x -= 360;
        if (rotationError2Euler.y > 180)
            rotationError2Euler.y -= 360;
        if (rotationError2Euler.z > 180)
            rotationError2Euler.z -= 360;

        bool hasWheelsOnGround = false;
        // Pitch or roll errors under 25 degrees are ignored. A larger one sets hasWheelsOnGround,
        // which switches to the direct rotation blend below.
        if (Mathf.Abs(rotationError2Euler.z) < 25)
            rotationError2Euler.z = 0;
        else
            hasWheelsOnGround = true;
        if (Mathf.Abs(rotationError2Euler.x) < 25)
            rotationError2Euler.x = 0;
        else
            hasWheelsOnGround = true;

        Vector3 angularPositionError2 = rotationError2Euler * -0.007f;
        // Yaw error over 45 degrees, or large pitch or roll, blends the rotation toward the
        // received one by fixedDeltaTime * 2 (0.04 at a 0.02 s step). Otherwise a small corrective
        // torque of -0.007 per degree of nine-step error is applied.
        if (positionError22.magnitude > 45 || hasWheelsOnGround)
        {
            rigidbody.rotation = Quaternion.Slerp(currentRotation, targetRotation, Time.fixedDeltaTime * 2);
        }
        else
            rigidbody.AddTorque(angularPositionError2, ForceMode.VelocityChange);
    }

    void OnDestroy()
    {
        all.Remove(this);
    }


	private AllSpark allSpark;
    void OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (airBorne == null)
            airBorne = GetComponent<Airborne>();
        // Contacts with ground, race or outer-ground layers make no sparks while driving. The same
        // contacts do make sparks when the car has been airborne for some time, as in a landing.
        bool driveOnGround = collision.gameObject.layer == groundLayer || collision.gameObject.layer == raceLayer || collision.gameObject.layer ==  groundouterLayer;
        if (airBorne != null && (airBorne.isAirborne && airBorne.currentAirTime > 0))
            driveOnGround = false;
        if (driveOnGround || collision.gameObject.layer == ballLayer || collision.gameObject.layer == noCollisionSpark)
            return;




        if (collision.contacts == null || collision.contacts.Length == 0)
            return;

        // AllSpark limits how often sparks can be made: nothing spawns until it reports ready, and
        // each spawn is registered with it.
        if (allSpark != null)
        {
            if (!allSpark.IsReady())
                return;

            allSpark.RegisterSpark();
        }

        float vel = transform.rigidbody.velocity.magnitude;

        GameObject sparkInst = (GameObject)GameObject.Instantiate(sparkModel);
        AudioSource audio = sparkInst.GetComponent<AudioSource>();
        ParticleSystem particle = sparkInst.GetComponent<ParticleSystem>();

        particle.enableEmission = MobileSettings.isDamageSpark;

        sparkInst.name = "spark";
        sparkInst.transform.parent = transform;
        sparkInst.transform.position = collision.contacts[0].point;
        
        if (airBorne.isAirborne)
            sparkInst.transform.forward = -transform.up;
        else
            sparkInst.transform.forward = -transform.forward;
        // Spark strength follows the car's speed; at 20 m/s the start speed is random between 2
        // and 25, the emission rate is 500 and the volume is 0.2. The particle cap comes from
        // CarLOD.
        particle.startSpeed = UnityEngine.Random.Range(2, vel + 5);
        particle.emissionRate = vel * 25f;
        particle.maxParticles = carLOD.SparksLODCount;
        audio.volume = vel * 0.01f;
        // Each spark object is parented to the car and destroyed after two seconds.
        Destroy(sparkInst, 2f);

    }


    bool visible = true;
    private List<AudioSource> allPlayedAudio = new List<AudioSource>();

    private void hide()
    {
    }

    private void show()
    {
    }

    /// <summary>
    /// RPC opening the FreeWillyWindow child, found lazily on first call.
    /// </summary>
    [PunRPC]
    private void openWeelyWindow()
    {
        if (weelyWindow == null)
        {
            weelyWindow = gameObject.GetComponentInChildren<FreeWillyWindow>();
        }
        weelyWindow.OpenWindow();
    }

    [PunRPC]
    private void closeWeelyWindow()
    {
        if (weelyWindow == null)
        {
            weelyWindow = gameObject.GetComponentInChildren<FreeWillyWindow>();
        }
        weelyWindow.CloseWindow();
    }

    FreeWillyWindow weelyWindow;

    /// <summary>
    /// RPC playing a named song on the SlamJam child, found lazily on first call.
    /// </summary>
    [PunRPC]
    private void playSlamJam(String songname)
    {
        if (slamJam == null)
        {
            slamJam = gameObject.GetComponentInChildren<SlamJam>();
        }
        slamJam.PlaySong(songname);
    }

    [PunRPC]
    private void stopSlamJam()
    {
        if (slamJam == null)
        {
            slamJam = gameObject.GetComponentInChildren<SlamJam>();
        }
        slamJam.StopSong();
    }

    SlamJam slamJam;
    SmokeTrigger smokeTrigger;
    Airborne airBorne;

    /// <summary>
    /// Reused buffer that DecodeFromBool fills by ref on each received packet; the six flags read
    /// from it use indexes 0 to 5.
    /// </summary>
    bool[] temp = new bool[8];

    /// <summary>
    /// The write and read branches must serialize the same fields in the same order: position,
    /// velocity, packed rotation int, angular velocity, two packed input ints, sender level time,
    /// message counter. Changing one side without the other shifts every later field.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            Vector3 pos = transform.position;
            Quaternion rot = transform.rotation;
            Vector3 vel = rigidbody.velocity;
            Vector3 ang = rigidbody.angularVelocity;

            int rotComp = DataCompressor.Compress(rot);


            stream.Serialize(ref pos);
            stream.Serialize(ref vel);
            stream.Serialize(ref rotComp);
            stream.Serialize(ref ang);

            // Gear direction is folded into the motor value's sign. For example, motor 0.8 in gear
            // -1 is sent as -0.8 and decoded as motor 0.8, gear -1.
            byte m = DataCompressor.CompressS(carControl.motorInput * carControl.gearInput);
            byte s = DataCompressor.CompressS(carControl.steerInput);
            byte wb = DataCompressor.Compress(carControl.brakeInput);
            byte hb = DataCompressor.Compress(carControl.handbrakeInput);

            // The four analog inputs are packed one byte each into compressedInput1, and the six
            // switches into bits of compressedInput2, in the order the receiver unpacks them.
            compressedInput1 = DataCompressor.MakeInt(m, s, wb, hb);
            compressedInput2 = DataCompressor.MakeInt(new bool[] { carControl.flagOut, carControl.honkHorn, carControl.lightsOn, carControl.hazardsOn, carControl.sirenOn, carControl.visible });
            stream.Serialize(ref compressedInput1);
            stream.Serialize(ref compressedInput2);
            // The counter is incremented before sending, so the first packet carries 1. Receivers
            // use it together with the level time to drop out-of-order packets.
            m_msgCount++;
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            stream.Serialize(ref timeSinceLevelLoad);
            stream.Serialize(ref m_msgCount);
        }
        else
        {
            // A received car is driven only by network data, so its AI input is switched off on
            // every packet.
            if (ai)
            {
                ai.applyInput = false;
            }
            Vector3 pos = Vector3.zero;
            Vector3 vel = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            Vector3 ang = Vector3.zero;
            int _rot = 0;

            stream.Serialize(ref pos);
            stream.Serialize(ref vel);
            stream.Serialize(ref _rot);
            rot = DataCompressor.DecompressQuaternion(_rot);
            stream.Serialize(ref ang);

            stream.Serialize(ref compressedInput1);
            stream.Serialize(ref compressedInput2);

            byte _m, _s, _wb, _hb;
            DataCompressor.DecodeFromInt(compressedInput1, out _m, out _s, out _wb, out _hb);
            float m = DataCompressor.DecompressSFloat(_m);
            // Unity's Mathf.Sign returns 1 for zero, so a zero motor value decodes as gear 1.
            float Mdir = Mathf.Sign(m);
            m = Mathf.Abs(m);
            carControl.motorInput = m;
            carControl.gearInput = (int)Mdir;
            float s = DataCompressor.DecompressSFloat(_s);
            float wb = DataCompressor.DecompressFloat(_wb);
            float hb = DataCompressor.DecompressFloat(_hb);
            carControl.steerInput = s;
            carControl.brakeInput = wb;
            carControl.handbrakeInput = hb;
            DataCompressor.DecodeFromBool(compressedInput2, ref temp);
            carControl.flagOut = temp[0];
            carControl.honkHorn = temp[1];
            carControl.lightsOn = temp[2];
            carControl.hazardsOn = temp[3];
            carControl.sirenOn = temp[4];
            carControl.visible = temp[5];
            int msgCount = 0;
            // The local time here is only an initial value; the Serialize call overwrites it with
            // the sender's level time.
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;
            stream.Serialize(ref timeSinceLevelLoad);
            stream.Serialize(ref msgCount);

            // msgCount and timeSinceLevelLoad are read from the stream, and once an earlier state
            // exists every packet is checked for staleness before it replaces the current state.
            if (m_HasState)
            {
                // A packet is dropped when its sender time is earlier than the stored one or its
                // counter is below the last accepted counter. Its decoded inputs have already been
                // written to carControl, so they are put back from lastCarInput.
                if (m_State.timestampSrv > timeSinceLevelLoad || msgCount < m_lastMsg)
                {
                    Debug.Log("skip package");
                    carControl.motorInput = lastCarInput.motorInput;
                    carControl.steerInput = lastCarInput.steerInput;
                    carControl.gearInput = lastCarInput.gearInput;
                    carControl.brakeInput = lastCarInput.brakeInput;
                    carControl.handbrakeInput = lastCarInput.handbrakeInput;
                    carControl.flagOut = lastCarInput.flagOut;
                    carControl.honkHorn = lastCarInput.honkHorn;
                    carControl.lightsOn = lastCarInput.lightsOn;
                    carControl.hazardsOn = lastCarInput.hazardsOn;
                    carControl.sirenOn = lastCarInput.sirenOn;
                    carControl.visible = lastCarInput.visible;

                    return;
                }
            }

            m_lastMsg = msgCount;
            lastCarInput.motorInput = carControl.motorInput;
            lastCarInput.steerInput = carControl.steerInput;
            lastCarInput.gearInput = carControl.gearInput;
            lastCarInput.brakeInput = carControl.brakeInput;
            lastCarInput.handbrakeInput = carControl.handbrakeInput;
            lastCarInput.flagOut = carControl.flagOut;
            lastCarInput.honkHorn = carControl.honkHorn;
            lastCarInput.lightsOn = carControl.lightsOn;
            lastCarInput.hazardsOn = carControl.hazardsOn;
            lastCarInput.sirenOn = carControl.sirenOn;
            lastCarInput.visible = carControl.visible;

            // timeProcess restarts at zero so FixedUpdate extrapolates from this snapshot;
            // timestampCln records when it arrived locally for the two-second freeze test.
            m_State.timeProcess = 0;
            m_State.timestampCln = Time.timeSinceLevelLoad;
            m_State.timestampSrv = timeSinceLevelLoad;
            m_State.pos = pos;
            m_State.velocity = vel;
            m_State.rot = rot;
            m_State.angularVelocity = ang;
            if (m_HasPrevState)
            {
                // Half the difference between sender spacing and receive spacing of the last two
                // packets. For example, sends 0.1 s apart received 0.15 s apart give (0.1 - 0.15)
                // / 2 = -0.025. It stays at its previous value, initially zero, for the first
                // packet.
                m_State.timestampCorrection = ((m_State.timestampSrv - m_PrevState.timestampSrv) - (m_State.timestampCln - m_PrevState.timestampCln)) / 2;
            }
            // The current state is copied into m_PrevState after the correction is computed, so
            // the next packet is compared with this one.
            m_PrevState = m_State;
            m_HasPrevState = true;

            m_HasState = true;

        }

    }

    /// <summary>
    /// Editor context-menu action that forwards to CarControl.FixCenterOfMass on the same object.
    /// </summary>
    [ContextMenu("FixCenterOfMass")]
    public void FixCenterOfMass()
    {
        var car = GetComponent<CarControl>();
        car.FixCenterOfMass();
    }
}
