/*
 * Times a dune climb and keeps the best time for the level. The enter, stay and exit triggers call
 * Enter, StayEnter, Exit and StayExit, which must arrive in that order: the stay zone starts the
 * run only after the enter trigger, and the exit trigger finishes it only after that. Any event
 * out of order resets the run through cancelRun. While the run is going, Update advances and shows
 * the timer, and FixedUpdate samples the car's position and velocity into fixed arrays that are
 * handed to GameData on finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DuneManager : MonoBehaviour 
{	
	public DuneStayTrigger stayTrigger;
	public DuneEnterTrigger enterTrigger;
	public DuneExitTrigger exitTrigger;

	public TimedObject dunesGui;
	
	/// <summary>
	/// Samples every fifth FixedUpdate and keeps at most 100 samples. At Unity's default 0.02 s
	/// step, that is one sample per 0.1 s, covering 10 s; samples after that are dropped.
	/// </summary>
	private const int EveryFixedUpdate = 5;
	private const int RecordCountMax = 100;
	public float timer = 0;
	private string lastPlayer = string.Empty;
	
	public CarMain carMain;
	public UILabel[] highscoreLabel;
	public UILabel[] nameLabel;
	public string difficulty="Easy";
	
	private bool _startTimer;
	private int _fixedUpdateCount;
	private int _recordCount;
	private Vector3[] _recordPos = new Vector3[RecordCountMax];
	private Vector3[] _recordVel = new Vector3[RecordCountMax];
	private double lastScore;
	
	private RelayGUIInput relay; // Used to stop input.
	
	private bool hasEntered = false;
	private bool hasStayed = false;
	private bool hasExited = false;
	
	// Use this for initialization
	void Start () 
	{
		if(relay == null) relay = (RelayGUIInput)FindObjectOfType(typeof(RelayGUIInput));
		string proNameScore = "DuneTopScore";
		string proNamePlayer = "DuneTopPlayer";
		
		if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
		{
			proNamePlayer = "Dune2TopPlayer";
			proNameScore = "Dune2TopScore";
		}

		double loadedScore = double.Parse( PlayerPrefsWrapper.GetString(proNameScore,"0"));
		// The stored value is scaled by 24*60*60 = 86400, so a stored 0.001 becomes 86.4 seconds.
		// A string that cannot be parsed throws from double.Parse.
		lastScore = loadedScore*24*60*60;
		lastPlayer = PlayerPrefsWrapper.GetString(proNamePlayer);
		UpdateHighscore(lastScore, lastPlayer);
		// The triggers report nothing until dm is set, because each one checks for a null dm.
		if(stayTrigger) stayTrigger.dm = this;
		if(enterTrigger) enterTrigger.dm = this;
		if(exitTrigger) exitTrigger.dm = this;
		
		carMain = (CarMain)FindObjectOfType(typeof(CarMain));
	}
	
	IEnumerator GetHighscoreFromServer()
	{
		yield return new WaitForSeconds(5f);
		
		string proNameScore = "DuneTopScore";
		string proNamePlayer = "DuneTopPlayer";
		
		if(Application.loadedLevelName.ToLower() == "sanddunedriftnight")
		{
			proNamePlayer = "Dune2TopPlayer";
			proNameScore = "Dune2TopScore";
		}
		double loadedScore = double.Parse( PlayerPrefsWrapper.GetString(proNameScore,"0"));
		lastScore = loadedScore*24*60*60;
		lastPlayer = PlayerPrefsWrapper.GetString(proNamePlayer);
		UpdateHighscore(lastScore, lastPlayer);
	}

	// Update is called once per frame
	void Update () 
	{
		if(_startTimer)
		{
			timer += Time.deltaTime;
			dunesGui.Set(timer.ToString("0.0"), "duneclimb", true);
		}
		
	}
	
	void FixedUpdate ()
	{
		if(_startTimer)
		{
			_fixedUpdateCount++;
			if(_fixedUpdateCount >= EveryFixedUpdate)
			{
				_fixedUpdateCount = 0;
				if(_recordCount < RecordCountMax)
				{
					_recordPos[_recordCount] = carMain.Cars[0].gameObject.rigidbody.position;
					_recordVel[_recordCount] = carMain.Cars[0].gameObject.rigidbody.velocity;
					++_recordCount;
				}
			}
		}
		else
		{
			// Clearing the counts while idle makes each run record from slot zero.
			_fixedUpdateCount = 0;
			_recordCount = 0;
		}
	}

	public void Enter()
	{
		// Entering again before reaching the stay zone keeps the run armed; entering after the
		// stay zone cancels it.
		if(!hasStayed && !hasExited) hasEntered = true;
		else cancelRun();
	}
	public void StayEnter()
	{
		if(hasEntered && !hasExited && !hasStayed)
		{
			hasStayed = true;
			AscendStarted ();
		}
		else cancelRun();
	}
	public void Exit()
	{
		if(hasEntered && hasStayed && !hasExited) 
		{
			hasExited = true;
			AscendFinished ();
		}
		else cancelRun();
	}
	/// <summary>
	/// If the car leaves the stay zone first, cancelRun clears hasStayed and the later Exit cancels
	/// too. So the exit trigger must fire while the car is still inside the stay zone.
	/// </summary>
	public void StayExit()
	{
		if(hasEntered && !hasExited && hasStayed) 
		{
			cancelRun();
		}
	}
	
	
	public void AscendStarted ()
	{
		relay.onDunes = true;
		timer = 0;
		_startTimer = true;
		if(Application.loadedLevelName.ToLower() == "sanddunedriftnight") GameData.Dune2Start();
		else GameData.DuneStart();
	}
	
	public void AscendFinished ()
	{
		// Lower is better, and a lastScore of 0 means no time is stored. A new best is pushed to
		// every DuneManager in the scene.
		if(lastScore == 0 || timer < lastScore) 
		{
			lastScore = timer;
			lastPlayer = PlayerPrefsWrapper.GetString ("playerName");
			DuneManager[] dms = (DuneManager[])FindObjectsOfType(typeof(DuneManager));
			foreach(DuneManager dm in dms)
			{
				dm.UpdateHighscore(lastScore, lastPlayer);
			}

		}
		else
		{
			// Shows this run's time in the labels; the coroutine then restores the stored best
			// after 5 seconds.
			UpdateHighscore (timer, PlayerPrefsWrapper.GetString ("playerName"));
			StopCoroutine(GetHighscoreFromServer());
			StartCoroutine(GetHighscoreFromServer());
		}
		if(Application.loadedLevelName.ToLower() == "sanddunedriftnight") GameData.Dune2Finish(_recordPos, _recordVel, _recordCount);
		else GameData.DuneFinish(_recordPos, _recordVel, _recordCount);
		
		InitializeMultiplayerTimeTrialMode.instance.SaveRallyTime(timer);
		
		// Resets the flags and timer once the time has been passed on, ready for the next climb.
		cancelRun();
	}
	
	void cancelRun ()
	{
		relay.onDunes = false;
		_startTimer = false;
		timer = 0;
		hasExited = false;
		hasEntered = false;
		hasStayed = false;
		dunesGui.StopEffects ();
	}

	
	public void UpdateHighscore(double ls, string lp) 
	{
		foreach(UILabel label in highscoreLabel)
		{
			// A zero or negative score is shown as a dash.
			if(ls <= 0)
				label.text = "-";
			else
				label.text = ls.ToString("0.0");
		}
		foreach(UILabel label in nameLabel)
		{
			label.text = lp;
		}
	}
	
}
