/*
 * Holds the settings that open a session and applies them to GameSession. Write and Read handle
 * the fields in one fixed order, and LastSupplyUseTime is present only in data newer than version
 * 0.1. Applying forward copies the settings into the session, resets it, derives the game mode,
 * wires up cameras, spawn points and HUD items, then runs mode-specific setup and the per-session
 * inits. Applying backward only resets the player car and the session. Apply waits one frame
 * before calling Start.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class SessionInitializeAction : GameAction
{
    internal int MainCarId;

    internal string Scene = string.Empty;

    internal string CarModel;

    internal string GameType;

    internal string GameMode;

    internal string GameDifficulty;

    internal string GameLogicType;

    internal string RoomType;

    internal string EffectToUse;

    /// <summary>
    /// OLE Automation date; ReplayHistoryItem converts it with DateTime.FromOADate.
    /// </summary>
    internal double Date;

    internal bool IsWatcher;

    internal bool IsPrivate;

    internal int AvailableSmoke;

    internal int AvailableNos;

    internal int AvailableEffect;

    /// <summary>
    /// Stays 0 when read from data of version 0.1 or lower.
    /// </summary>
    internal long LastSupplyUseTime;

    public SessionInitializeAction()
    {
        TypeId = 1;
    }

    public override void Write(BinaryWriter w)
    {
        // The field order here must match Read exactly; a new field goes at the end of both, with
        // a version check in Read.
        base.Write(w);
        w.Write(MainCarId);
        GameSessionUtil.WriteString(w, Scene);
        GameSessionUtil.WriteString(w, CarModel);
        GameSessionUtil.WriteString(w, GameType);
        GameSessionUtil.WriteString(w, GameMode);
        GameSessionUtil.WriteString(w, GameDifficulty);
        GameSessionUtil.WriteString(w, GameLogicType);
        GameSessionUtil.WriteString(w, RoomType);
        GameSessionUtil.WriteString(w, EffectToUse);
        w.Write(Date);
        w.Write(IsWatcher);
        w.Write(IsPrivate);
        w.Write(AvailableSmoke);
        w.Write(AvailableNos);
        w.Write(AvailableEffect);
        w.Write(LastSupplyUseTime);
    }

    public override string WriteDebug()
    {
        string result = base.WriteDebug();
        result = result + "    CarId : " + MainCarId + ", Scene : " + Scene + ", CarModel : " + CarModel + ", GameType " + GameType + ", GameMode " + GameMode + " ,GameDifficulty : " + GameDifficulty;
        result = result + ",GameLogicType : " + GameLogicType + " ,RoomType : " + RoomType + " ,EffectToUse : " + EffectToUse + " IsWatcher : " + IsWatcher;
        result = result + ", IsPrivate " + IsPrivate + " , AvailableSmoke : " + AvailableSmoke + ", AvailableNos" + AvailableNos + ", AvailableEffect : " + AvailableEffect;
        return result + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        MainCarId = r.ReadInt32();
        Scene = r.ReadString();
        CarModel = r.ReadString();
        GameType = r.ReadString();
        GameMode = r.ReadString();
        GameDifficulty = r.ReadString();
        GameLogicType = r.ReadString();
        RoomType = r.ReadString();
        EffectToUse = r.ReadString();
        Date = r.ReadDouble();
        IsWatcher = r.ReadBoolean();
        IsPrivate = r.ReadBoolean();
        AvailableSmoke = r.ReadInt32();
        AvailableNos = r.ReadInt32();
        AvailableEffect = r.ReadInt32();
        // Data at version 0.1 or below ends after AvailableEffect.
        if (version > 0.1f)
        {
            LastSupplyUseTime = r.ReadInt64();
        }
    }

    public override GameAction Copy()
    {
        SessionInitializeAction sessionInitializeAction = new SessionInitializeAction();
        sessionInitializeAction.TimeStart = TimeStart;
        sessionInitializeAction.TimeEnd = TimeEnd;
        sessionInitializeAction.MainCarId = MainCarId;
        sessionInitializeAction.Scene = Scene;
        sessionInitializeAction.CarModel = CarModel;
        sessionInitializeAction.GameType = GameType;
        sessionInitializeAction.GameMode = GameMode;
        sessionInitializeAction.GameDifficulty = GameDifficulty;
        sessionInitializeAction.GameLogicType = GameLogicType;
        sessionInitializeAction.RoomType = RoomType;
        sessionInitializeAction.EffectToUse = EffectToUse;
        sessionInitializeAction.Date = Date;
        sessionInitializeAction.IsWatcher = IsWatcher;
        sessionInitializeAction.IsPrivate = IsPrivate;
        sessionInitializeAction.AvailableSmoke = AvailableSmoke;
        sessionInitializeAction.AvailableNos = AvailableNos;
        sessionInitializeAction.AvailableEffect = AvailableEffect;
        sessionInitializeAction.LastSupplyUseTime = LastSupplyUseTime;
        return sessionInitializeAction;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        // Start runs one frame after Apply begins.
        yield return null;

        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            // Undoing skips every step below and only resets the player car and the session.
            session.rigidPlayer.Reset(false);
            session.Reset();
            return;
        }

        session.mainCarId = MainCarId;
        session.carModel = CarModel;
        session.gameLogicType = GameLogicType;
        session.isPrivate = IsPrivate;
        session.currentDifficulty = GameDifficulty;
        session.gameModeStr = GameMode;
        session.roomType = RoomType;
        session.isWatcher = IsWatcher;
        session.effectToUse = EffectToUse;
        session.availableSmoke = AvailableSmoke;
        session.availableNos = AvailableNos;
        session.availableEffect = AvailableEffect;
        session.lastSupplyUseTime = LastSupplyUseTime;
        // Progress tracking in GameData is switched off while a replay plays.
        GameData.Enable = !session.IsReplay;
        session.isDriftWar = (session.gameModeStr == "Drift War");
        // Reset runs after the fields are copied and before the mode is derived from them.
        session.Reset();
        Debug.Log("gameLogicType: " + session.gameLogicType);
        // Maps free, time, path and multiplayer; any other value leaves session.gameMode as it
        // was.
        if (session.gameLogicType == "free")
        {
            session.isFreeMode = true;
            session.gameMode = GameSession.GameMode.FreeMode;
        }
        else if (session.gameLogicType == "time")
        {
            session.gameMode = GameSession.GameMode.TimetrialMode;
        }
        else if (session.gameLogicType == "path")
        {
            session.gameMode = GameSession.GameMode.PathMode;
        }
        else if (session.gameLogicType == "multiplayer")
        {
            session.gameMode = GameSession.GameMode.MultiplayerMode;
        }

        // A Free room sets isHangout here but gets isFreeMode only further down; the HUD toggles
        // below OR both flags, so a Free room shows those items either way.
        session.isHangout = (RoomType == "Free");

        PlayMakerProxy.Instance.Init();

        session.switchTo(session.gameMode);
        // The scene must contain objects named MainCamera, carSpawnPoint and coneSpawnPoint; if
        // one is missing, Find returns null and the transform or camera access on it fails.
        GameObject mainCameraObject = GameObject.Find("MainCamera");
        DistortionMobileCamera distortionMobileCamera = Object.FindObjectOfType(typeof(DistortionMobileCamera)) as DistortionMobileCamera;
        // The distortion and reflection cameras are optional and are pointed at the main camera
        // only if present.
        if ((bool)distortionMobileCamera)
        {
            distortionMobileCamera.mainCamera = mainCameraObject.camera;
        }

        ReflectionCamera reflectionCamera = Object.FindObjectOfType(typeof(ReflectionCamera)) as ReflectionCamera;
        if ((bool)reflectionCamera)
        {
            reflectionCamera.currentCamera = mainCameraObject.camera;
        }

        GUIManager.instance.acceleratePowerLabel.transform.parent.gameObject.SetActive(session.isHangout || session.isFreeMode);
        session.launchButton.gameObject.SetActive(session.isHangout || session.isFreeMode);
        GameObject spawnPoint = GameObject.Find("carSpawnPoint");
        session.spawnPosition = spawnPoint.transform;
        spawnPoint = GameObject.Find("coneSpawnPoint");
        session.coneSpawnPoint = spawnPoint.transform;
        if (session.roomType == "Free")
        {
            session.isHangout = true;
            session.isFreeMode = true;
        }

        session.coneSpree = Object.FindObjectOfType(typeof(ConeSpreeManager)) as ConeSpreeManager;
        if (session.isWatcher)
        {
            ChatManager.showChat = !session.IsReplay;
        }

        // Multiplayer hands setup to the multiplayer initialiser instead of session.Init.
        if (session.gameLogicType == "multiplayer")
        {
            InitializeMultiplayerTimeTrialMode.instance.Init();
        }
        else
        {
            session.Init();
        }

        GameData.Current.OnAddXP += session.onXPAdded;
        GameObject laser = GameObject.Find("Laser");
        if (laser != null)
        {
            // The true argument also collects LookAtTarget components on inactive children.
            session.allLasers = laser.GetComponentsInChildren<LookAtTarget>(true);
        }

        session.coneIcon.SetActive(false);
        session.timeIcon.SetActive(false);
        InstantiatePrefab.instance.InitAI();
        session.smokeInit();
        // These inits run after the mode setup above; createCone runs before nextCone is read.
        session.nosInit();
        session.slowInit();
        session.effectInit();
        session.createCone();
        if (session.nextCone != null)
        {
            session.nextConePickable = session.nextCone.GetComponent<pickableObject>();
            // The upcoming cone starts hidden.
            session.nextConePickable.visible = false;
        }

        if (session.roomType == "Soccer")
        {
            session.openReplayButton.SetActive(false);
        }

        if ((bool)GUIManager.instance)
        {
            GUIManager.instance.Reset();
        }
    }
}
