/*
 * Runs a timed race between three trigger volumes and shows and stores the best time. In Start it
 * reads the scene's stored best time and player, links itself to the triggers and finds the
 * CarMain. Enter, StayEnter, Exit and StayExit form a state machine: the run starts only after
 * entering and then reaching the stay zone, and it finishes on exit. While the timer runs, Update
 * shows the time and FixedUpdate samples the car's position and velocity. AscendFinished hands
 * these samples to GameData, and cancelRun resets everything for the next attempt.
 */
using UnityEngine;
using System.Collections;

public class RaceManager : MonoBehaviour
{
    /// <summary>
    /// At most 300 samples are kept, one every 30th FixedUpdate. At Unity's default 0.02 s step,
    /// that is one sample every 0.6 s, which covers about 180 s of racing.
    /// </summary>
    private static int RecordCountMax = 300;
    private static int EveryFixedUpdate = 30;

    public RaceStayTrigger stayTrigger;
    public RaceEnterTrigger enterTrigger;
    public RaceExitTrigger exitTrigger;

    public string difficulty = "Easy";
    public TimedObject raceGui;
    public float timer = 0;
    public CarMain carMain;

    public UILabel[] highscoreLabel;
    public UILabel[] nameLabel;

    private double lastScore = 0;
    private string lastPlayer = string.Empty;
    private bool _startTimer;

    private int _fixedUpdateCount;
    private int _recordCount;
    private Vector3[] _recordPos = new Vector3[RecordCountMax];
    private Vector3[] _recordVel = new Vector3[RecordCountMax];

    private RelayGUIInput relay;

    public GameObject arrow;
    public GameObject path;
    internal static bool HudIsVisible = false;

    public bool hasEntered;
    bool hasStayed;
    bool hasExited;

    void Awake()
    {
        // The path stays hidden until a run starts; AscendStarted shows it and cancelRun hides it
        // again.
        path.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        if (relay == null)
            relay = FindObjectOfType<RelayGUIInput>();
        
        
        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            // The stored value is multiplied by 86,400, the number of seconds in a day.
            // double.Parse throws if the stored text is not a number.
            lastScore = double.Parse(PlayerPrefsWrapper.GetString("Race2TopScore", "0")) * 24 * 60 * 60;
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            lastScore = double.Parse(PlayerPrefsWrapper.GetString("Race3TopScore", "0")) * 24 * 60 * 60;
        }
        else
        {
            lastScore = double.Parse(PlayerPrefsWrapper.GetString("RaceTopScore", "0")) * 24 * 60 * 60;
        }
        
        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            lastPlayer = PlayerPrefsWrapper.GetString("Race2TopPlayer");
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            lastPlayer = PlayerPrefsWrapper.GetString("Race3TopPlayer");
        }
        else
        {
            lastPlayer = PlayerPrefsWrapper.GetString("RaceTopPlayer");
        }

        UpdateHighscore(lastScore, lastPlayer);

        if (stayTrigger)
        {
            stayTrigger.rm = this;
        }

        if (enterTrigger)
        {
            enterTrigger.rm = this;
        }

        if (exitTrigger)
        {
            exitTrigger.rm = this;
        }

        // carMain stays null until this line runs. The triggers test it before calling back, so
        // nothing reacts before Start.
        carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
    }

    /// <summary>
    /// Waits 5 s, then reloads the stored best time and player from PlayerPrefsWrapper (with the
    /// same scaling as Start) and redisplays them.
    /// </summary>
    IEnumerator GetHighscoreFromServer()
    {
        yield return new WaitForSeconds(5f);

        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            double topScore = double.Parse(PlayerPrefsWrapper.GetString("Race2TopScore", "0"));
            lastScore = topScore * 24 * 60 * 60;
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            double topScore = double.Parse(PlayerPrefsWrapper.GetString("Race3TopScore", "0"));
            lastScore = topScore * 24 * 60 * 60;
        }
        else
        {
            double topScore = double.Parse(PlayerPrefsWrapper.GetString("RaceTopScore", "0"));
            lastScore = topScore * 24 * 60 * 60;
        }

        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            lastPlayer = PlayerPrefsWrapper.GetString("Race2TopPlayer");
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            lastPlayer = PlayerPrefsWrapper.GetString("Race3TopPlayer");
        }
        else
        {
            lastPlayer = PlayerPrefsWrapper.GetString("RaceTopPlayer");
        }

        UpdateHighscore(lastScore, lastPlayer);
    }

    void Update()
    {
        if (_startTimer)
        {
            timer += Time.deltaTime;

            raceGui.Set(timer.ToString("0.0"), "race", true, true);

            HudIsVisible = true;
        }
    }

    void FixedUpdate()
    {
        if (_startTimer)
        {
            _fixedUpdateCount++;

            // The counter resets on each hit, so a sample is taken on every 30th step. Once 300
            // samples exist, further samples are dropped without error.
            if (_fixedUpdateCount == EveryFixedUpdate)
            {
                _fixedUpdateCount = 0;

                if (_recordCount < RecordCountMax)
                {
                    _recordPos[_recordCount] = carMain.Cars[0].gameObject.rigidbody.position;
                    _recordVel[_recordCount] = carMain.Cars[0].gameObject.rigidbody.velocity;

                    _recordCount++;
                }
            }
        }
        else
        {
            // Clearing the counters while no run is active means the next run's samples start at
            // index 0.
            _fixedUpdateCount = 0;
            _recordCount = 0;
        }
    }

    /// <summary>
    /// The expected order is enter, then stay, then exit. Entering again after the stay zone, or
    /// after exiting, counts as a broken run.
    /// </summary>
    public void Enter()
    {
        if (!hasStayed && !hasExited)
        {
            hasEntered = true;
        }
        else
        {
            cancelRun();
        }
    }

    /// <summary>
    /// Only the first stay-zone entry after a valid enter starts the timer; repeated stay entries
    /// do nothing.
    /// </summary>
    public void StayEnter()
    {
        if (hasEntered && !hasExited && !hasStayed)
        {
            hasStayed = true;
            AscendStarted();
        }
    }

    public void Exit()
    {
        if (hasEntered && hasStayed && !hasExited)
        {
            hasExited = true;
            AscendFinished();
        }
        else
        {
            cancelRun();
        }
    }

    /// <summary>
    /// Leaving the stay zone midway cancels the run.
    /// </summary>
    public void StayExit()
    {
        if (hasEntered && !hasExited && hasStayed)
        {
            cancelRun();
        }
    }

    public void AscendStarted()
    {
        relay.onRace = true;
        timer = 0.0f;
        _startTimer = true;

        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            GameData.Race2Start();
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            GameData.Race3Start();
        }
        else
        {
            GameData.RaceStart();
        }

        arrow.SetActive(false);
        path.SetActive(true);
    }

    public void AscendFinished()
    {
        // A lastScore of 0 means no record exists yet. A faster run becomes the new record and is
        // pushed to every RaceManager in the scene. A slower run is shown briefly, and the
        // coroutine restores the stored best 5 s later.
        if (lastScore == 0 || timer < lastScore)
        {
            lastScore = timer;
            lastPlayer = PlayerPrefsWrapper.GetString("playerName");

            var rms = FindObjectsOfType<RaceManager>();

            foreach (var rm in rms)
            {
                rm.UpdateHighscore(lastScore, lastPlayer);
            }
        }
        else
        {
            UpdateHighscore(timer, PlayerPrefsWrapper.GetString("playerName"));
            StopCoroutine(GetHighscoreFromServer());
            StartCoroutine(GetHighscoreFromServer());
        }

        if(Application.loadedLevelName.ToLower() == "aircraftcarrier")
        {
            // The full 300-slot arrays are passed along with _recordCount; only that many leading
            // entries come from this run.
            GameData.Race2Finish(_recordPos, _recordVel, _recordCount);
        }
        else if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
        {
            GameData.Race3Finish(_recordPos, _recordVel, _recordCount);
        }
        else
        {
            GameData.RaceFinish(_recordPos, _recordVel, _recordCount);
        }

        InitializeMultiplayerTimeTrialMode.instance.SaveRallyTime(timer);

        // Runs after a finish as well, so the flags and timer are cleared for the next attempt.
        cancelRun();
    }

    void cancelRun()
    {
        relay.onRace = false;
        _startTimer = false;
        timer = 0.0f;
        hasExited = false;
        hasEntered = false;
        hasStayed = false;
        arrow.SetActive(true);
        path.SetActive(false);
        raceGui.StopEffects();
        HudIsVisible = false;
    }

    /// <summary>
    /// A time of zero or less shows "-". Otherwise one decimal is shown, for example 12.34 becomes
    /// "12.3". Every name label receives lp as is.
    /// </summary>
    public void UpdateHighscore(double ls, string lp)
    {
        foreach (var lbl in highscoreLabel)
        {
            if (ls <= 0)
            {
                lbl.text = "-";
            }
            else
            {
                lbl.text = ls.ToString("0.0");
            }
        }

        foreach (var lbl in nameLabel)
        {
            lbl.text = lp;
        }
    }
}
