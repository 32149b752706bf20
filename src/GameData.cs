/*
 * Records gameplay events for one user profile as typed action objects and keeps that profile's
 * running counters and XP. A background thread appends the queued actions to a binary ".data"
 * file, while the counters are loaded from and saved to a separate ".profile" file. Each public
 * static entry point checks Enable and resolves the profile through Current, which creates and
 * loads one per user id on first use. It then calls a private instance method that builds the
 * action, queues it with AddAction, and updates counters, XP and achievements. A running session
 * sets LockWriting, which pauses the writer thread, as does Uploading; SetData overwrites the
 * counters with a server reply.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using System.Reflection;

/// <summary>
/// One instance exists per user id, cached in profiles. Each instance owns an open append-mode
/// writer on its data file and its own writer thread.
/// </summary>
public class GameData
{	
	/// <summary>
	/// Master switch. When false, the static entry points and AddAction do nothing, so no events
	/// are queued or counted.
	/// </summary>
	public static bool Enable = true;

	/// <summary>
	/// Written as the first value of every .profile file. Load compares the stored value against
	/// thresholds to decide which fields are present; a 0.6 file, for example, includes done_Goal
	/// and GoalCount (above 0.5) but not share_clicked (needs above 0.7).
	/// </summary>
	const float version = 0.8f;

	/// <summary>
	/// Maps the 16-bit ids stored in the data file to action classes. It is static, shared by all
	/// profiles, and built lazily by initTypes when a writer thread starts.
	/// </summary>
	static Dictionary<UInt16, Type> types = null;
	/// <summary>
	/// Reverse of types, used by the writer thread to find the id to write in front of each action.
	/// </summary>
	static Dictionary<Type, UInt16> typeToId = null;

	public enum EndGameType
	{
		ALONE = 0,
		WIN = 1,
		LOSE = 2,
		ABANDON = 3
	}

	public delegate void OnEventHandler(object self, object data);
	public event OnEventHandler OnAddXP;

	/// <summary>
	/// When LockWriting changes to false, the entries here are appended to actionsToWrite and this
	/// list is cleared.
	/// </summary>
	List<ActionV0> actionsPending = new List<ActionV0>();
	/// <summary>
	/// FIFO queue shared between the game thread (AddAction) and the writer thread, which takes
	/// from index 0. Every access outside the setter's clear is done under a lock on this list.
	/// </summary>
	List<ActionV0> actionsToWrite = new List<ActionV0>();
	/// <summary>
	/// Defaults to 50 and is replaced by Load and by SetData.
	/// </summary>
	public int ad_video_watched_max = 50;
	/// <summary>
	/// Per-car ad counters. VideoAdWatched adds 100 per watch and compares the total against the
	/// car's maxAdCount. SetData replaces the whole dictionary with the one from the server reply.
	/// </summary>
	public Dictionary<string, int> ad_video_watched_cars = new Dictionary<string, int>();
	public Dictionary<string, int> share_clicked = new Dictionary<string, int>();

	/// <summary>
	/// Queues a bare ActionV0, which is registered as id 0.
	/// </summary>
	void _WriteActionV0()
	{
		ActionV0 act = new ActionV0();
		// OLE Automation date: days since 30 December 1899, as a double. The dune, race and share
		// actions instead store UnityEngine Time.time, in seconds since startup.
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}

	public static void WriteActionV0()
	{
		Current._WriteActionV0();
	}

	/// <summary>
	/// Like the other event pairs below, the private instance method does the work and the public
	/// static wrapper checks Enable and forwards to Current.
	/// </summary>
	void _ApplicationStarted()
	{
		if(!Enable)
			return;

		ApplicationStartedV0 act = new ApplicationStartedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}

	public static void ApplicationStarted()
	{
		if(!Enable)
			return;

		Current._ApplicationStarted();
	}

	void _CreditVisited()
	{
		if(!Enable)
			return;

		CreditVisitV0 act = new CreditVisitV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}

	public static void CreditVisited()
	{
		if(!Enable)
			return;

		Current._CreditVisited();
	}

	/// <summary>
	/// The first sighting gives 500 XP and sets done_FalconSitsOnCarHood; each later one gives 1
	/// XP. The counter rises and the achievement unlock is requested on every call.
	/// </summary>
	void _FalconSitsOnCarHood()
	{
		if(!Enable)
			return;

		FalconSitsOnCarHoodV1 act = new FalconSitsOnCarHoodV1();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		if(!done_FalconSitsOnCarHood)
		{
			addXP(500);
			done_FalconSitsOnCarHood = true;
		}
		else
			addXP(1);
		falcon_sits_on_car_hood++;
		AchievementsHandler.Unlock(AchievementsHandler.Achievements.FalconSitsOnCarHood);
	}

	public static void FalconSitsOnCarHood()
	{
		if(!Enable)
			return;

		Current._FalconSitsOnCarHood();
	}

	/// <summary>
	/// Looked up again on every access, so a change in ConfigFile.UserId switches all static entry
	/// points to that user's profile.
	/// </summary>
	public static GameData Current { get { return Get(ConfigFile.UserId); } }

	/// <summary>
	/// Lazily creates the profile, which opens the data file and starts its writer thread, then
	/// loads the .profile file once. loaded is set even when Load returns early because the file is
	/// missing, so the load is not retried and defaults remain.
	/// </summary>
	public static GameData Get(string guid)
	{
		if(!profiles.ContainsKey(guid))
			profiles[guid] = new GameData(guid);

		if(!profiles[guid].loaded)
		{
			// Load reads the profile stored for the guid argument.
			profiles[guid].Load();
			profiles[guid].loaded = true;
		}

		return profiles[guid];
	}

	/// <summary>
	/// Base name for both files in Application.persistentDataPath: "&lt;guid&gt;.data" for actions
	/// and "&lt;guid&gt;.profile" for counters.
	/// </summary>
	string guid;
	public string Guid { get { return guid; } }
	bool lockWriting = false;

	int offsetOfUploaded = 0;

	/// <summary>
	/// Append-mode writer on the data file. FlushAndClose sets it to null, and onSuccess and
	/// onFailed open a new one; the writer thread checks for null before each write.
	/// </summary>
	BinaryWriter writer;
	BinaryReader reader;

	Thread workerThread;
	bool stopThread = false;
	/// <summary>
	/// Sum of 2 bytes for the id plus action.GetBytesSize() for each action written during this
	/// run.
	/// </summary>
	public double TotalWrittenSize = 0;
	public int TotalActionsWritten = 0;
	public double TotalUploaded  = 0;
	/// <summary>
	/// True while the writer thread is in the middle of writing one action.
	/// </summary>
	public bool Writing = false;
	/// <summary>
	/// Length of the data file at the moment the writer was opened; later writes do not update it.
	/// </summary>
	public double FileSize = 0;
	int readOffset = 0;
	public int TotalActionsUploaded = 0;

	/// <summary>
	/// While true, the writer thread leaves queued actions alone; onSuccess and onFailed set it
	/// back to false.
	/// </summary>
	public bool Uploading = false;
	/// <summary>
	/// Pauses the writer thread while true. The setter only acts on an actual change, and on the
	/// change to false it moves actionsPending into the write queue.
	/// </summary>
	public bool LockWriting
	{
		get
		{
			return lockWriting;
		}
		set
		{
			if(LockWriting != value)
			{
				lockWriting = value;
				if(!LockWriting)
				{
					// The writer thread reads actionsToWrite concurrently, so the append is done
					// under its lock.
					lock(actionsToWrite)
					{
						actionsToWrite.AddRange(actionsPending);
					}
					actionsPending.Clear();
				}
			}
		}
	}

	/// <summary>
	/// FileMode.Append creates the data file if it is missing and positions at its end, so records
	/// accumulate across runs. If opening fails, the exception is logged and no writer thread
	/// starts, so actions queued for this profile stay in memory.
	/// </summary>
	GameData(string guid)
	{
		this.guid = guid;
		try
		{
			writer = new BinaryWriter(new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append));
			FileSize = writer.BaseStream.Length;
			workerThread = new Thread(DoWriting);
			workerThread.Start();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Filled with up to four characters by Read.
	/// </summary>
	char[] buffer = new char[4];

	/// <summary>
	/// Writer thread body. The outer loop runs until Destroy sets stopThread; the inner loop drains
	/// the queue only while neither Uploading nor LockWriting is set. The head action is read under
	/// the lock but written outside it, and removed only after a successful write, so an exception
	/// leaves it at the head to be tried again.
	/// </summary>
	void DoWriting()
	{
		// The id maps are built on the first writer thread rather than at class load;
		// Enable-checked game code never touches them.
		if(types == null)
			initTypes();

		try
		{
			while(!stopThread)
			{
				while(actionsToWrite.Count > 0 && !Uploading && !LockWriting)
				{
					if(this == null)
					{
						Debug.LogError("GameData is null , Stop thread");
						break;
					}
					try
					{
						Type type = typeof(ActionV0);
						ActionV0 action = null;
						lock(actionsToWrite)
						{
							// Peek, not remove: the action stays queued until its bytes are out.
							action = actionsToWrite[0];
							type = action.GetType();
						}

						// Actions of an unregistered class are logged and dropped so they cannot
						// block the queue. ContainsValue scans every entry of types.
						if(!types.ContainsValue(type))
						{
							Debug.LogError("Type " + type + " Not found");
							lock(actionsToWrite)
							{
								actionsToWrite.RemoveAt(0);
							}
							continue;
						}

						Writing = true;
						UInt16 id = typeToId[type];
						// FlushAndClose may have set writer to null from another thread;
						// continuing leaves the action at the head of the queue.
						if(writer == null)
							continue;
						// Each record is a little-endian UInt16 class id followed by the action's
						// own serialized fields; a reader needs the id to know which class to
						// deserialize.
						writer.Write(id);

						if(writer == null)
							continue;
						action.Write(writer);

						// Removed only after both parts were written, keeping the queue and the
						// file in step.
						lock(actionsToWrite)
						{
							actionsToWrite.RemoveAt(0);
						}

						TotalActionsWritten++;
						// An action whose GetBytesSize() is 8 adds 10 here.
						TotalWrittenSize += 2 + action.GetBytesSize();
						Writing = false;
					}
					catch (Exception e)
					{
						Debug.LogException(e);
						Writing = false;
					}
				}
				try
				{
					// Flushes whatever was written once the queue is empty or paused, then polls
					// again after 100 ms.
					if(writer != null) 
						writer.Flush();
					Thread.Sleep(100);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Thread-safe enqueue called from game code. It returns without queuing when Enable is false,
	/// including for callers such as _Share that do not check Enable themselves.
	/// </summary>
	public void AddAction(ActionV0 act)
	{
		if(!Enable)
			return;

		lock(actionsToWrite)
		{
			actionsToWrite.Add(act);
		}
	}

	/// <summary>
	/// Writes the raw 8-byte value straight to the data file from the calling thread, outside the
	/// queue and without a type id in front.
	/// </summary>
	public void ConeCollected(Int64 time)
	{
		writer.Write(time);
	}

	public ActionV0 ReadAction()
	{
		return new ActionV0();
	}

	public List<Action> ReadActions(int count)
	{
		return new List<Action>();
	}

	/// <summary>
	/// Returns false at end of stream; otherwise reads up to four characters into buffer.
	/// </summary>
	bool Read()
	{
		if(reader.PeekChar()>=0)
		{
			reader.Read(buffer,0,4);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Setting stopThread lets the writer thread leave its loop after its current sleep; then both
	/// streams are closed.
	/// </summary>
	public void Destroy()
	{
		stopThread = true;
		if(writer != null)
			writer.Close();
		if(reader != null)
			reader.Close();
	}

	/// <summary>
	/// Stops every cached profile, not just Current.
	/// </summary>
	public static void DestroyAll()
	{
		foreach(GameData data in profiles.Values)
		{
			data.Destroy();
		}
	}

	/// <summary>
	/// Profile cache keyed by user id, filled by Get.
	/// </summary>
	static Dictionary<string , GameData> profiles = new Dictionary<string , GameData>();

	/// <summary>
	/// The ids are stored in every data file, so an existing number must keep its class. Numbers
	/// with no entry, such as 22 or 56 to 69, are never written.
	/// </summary>
	static void initTypes()
	{
		types = new Dictionary<ushort, Type>();

		types[0] = typeof(ActionV0);
		types[1] = typeof(SessionStartedV0);
		types[2] = typeof(SessionFinishedV0);
		types[3] = typeof(ConeSpawnedV0);
		types[4] = typeof(ConeCollectedV0);	
		types[5] = typeof(FireDriftV0);
		types[6] = typeof(DonutV0);
		types[7] = typeof(WheelieV0);
		types[8] = typeof(TyreBurstV0);
		types[9] = typeof(BulbBurstV0);
		types[10] = typeof(SnowManBurstedV0);
		types[11] = typeof(VideoRecordedV0);
		types[12] = typeof(CreditVisitV0);
		types[13] = typeof(SessionClosedByUserV0);
		types[14] = typeof(NosUsedV0);		
		types[15] = typeof(DonutV01);
		types[16] = typeof(TyreBurstV01);
		types[17] = typeof(BulbBurstV01);
		types[18] = typeof(SnowManBurstedV01);
		//use 19 for DuneStartV0
		types[19] = typeof(DuneStartV0);
		//use 20 for DuneFinishedV0
		types[20] = typeof(DuneFinishV0);
		//use 21 for DuneFinishedV1
		types[21] = typeof(DuneFinishV1);
		//skipping 22
		types[23] = typeof(SmokeUsedV0);
		types[24] = typeof(VideoAdWatchedV0);
		types[25] = typeof(ApplicationStartedV0);
		types[26] = typeof(ProfilePageVisitedV0);
		types[27] = typeof(FalconSitsOnCarHoodV0);
		types[28] = typeof(HatsOffV0);
		//use 29 for RaceStartV0
		types[29] = typeof(RaceStartV0);
		//use 30 for RaceFinishedV0
		types[30] = typeof(RaceFinishV0);
		//use 31 for RaceFinishedV1
		types[31] = typeof(RaceFinishV1);
		types[32] = typeof(TigerHitsV0);
		types[33] = typeof(VideoAdWatchedV1);

		types[34] = typeof(WheelieFrontV0);
		types[35] = typeof(WheelieRearV0);
		types[36] = typeof(WheelieSideV0);
		types[37] = typeof(TigerHitsV1);
		types[38] = typeof(FalconSitsOnCarHoodV1);
		types[39] = typeof(HatsOffV1);
		types[40] = typeof(SnowManBurstedV2);
		types[41] = typeof(VideoRecordedV1);
		types[42] = typeof(ItemSpawnedV0);
		types[43] = typeof(ItemCollectedV0);
		types[44] = typeof(BulbBurstV2);
		types[45] = typeof(TyreBurstV2);
		types[46] = typeof(DonutV2);
		types[47] = typeof(EffectUsedV0);
		types[48] = typeof(WheelieV1);
		types[49] = typeof(MogaInitializedV0);
		types[50] = typeof(SupplyUsedV0);
		types[51] = typeof(LikeUsedV0);
		//use 52 for Race2StartV0
		types[52] = typeof(Race2StartV0);
		//use 53 for Race2FinishedV1
		types[53] = typeof(Race2FinishV1);
		types[54] = typeof(AirTimeV0);
		types[55] = typeof(GoalV0);

		//use 70-90 for multiplayer
		types[70] = typeof(JoinAreaV0);
		types[71] = typeof(EndGameV0);
		types[72] = typeof(SessionStartedV2);
		types[87] = typeof(Dune2StartV0);
		types[88] = typeof(Dune2FinishV0);
		types[90] = typeof(Race3StartV0);
		types[91] = typeof(Race3FinishV0);

		types[97] = typeof(ShareV1);
		types[98] = typeof(FacebookPageLikeV0);
		types[99] = typeof(YoutubeSubscribeV0);
		// Built after all ids are assigned. Each class appears once, so every class maps back to a
		// single id.
		typeToId = new Dictionary<System.Type, ushort>();
		foreach(KeyValuePair<UInt16 , Type> pair in types)
		{
			typeToId[pair.Value] = pair.Key;
		}
	}

	#region upload_logic

	/// <summary>
	/// Returns with an error log when disabled and silently when the platform user is not
	/// authenticated. Otherwise it starts an upload on Current and then updates the name, whether
	/// or not the upload could start.
	/// </summary>
	public static void Upload(Action OnSucess = null , Action OnFailed = null)
	{
		if(!Enable)
		{
			Debug.LogError("================== not enabled to upload ===================== ");
			return;
		}

		if(!Social.localUser.authenticated)
			return;

		Current.upload(OnSucess,OnFailed);

		NamePoster.UpdateName();
	}

	/// <summary>
	/// Sends a request carrying identity fields only, with no action data.
	/// </summary>
	public static void UploadEmptyData()
	{
		if(!Enable)
			return;

		Current.uploadEmptyData();

	}

	/// <summary>
	/// Upload callback: clears Uploading so the writer thread resumes, and opens a fresh append
	/// writer on the data file with its current length.
	/// </summary>
	void onSuccess()
	{
		Uploading = false;
		writer = new BinaryWriter(new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append));
		FileSize = writer.BaseStream.Length;
	}

	/// <summary>
	/// Failure takes the same path as success: it unpauses writing and reopens the data file.
	/// </summary>
	void onFailed()
	{
		Uploading = false;
		writer = new BinaryWriter(new FileStream(Application.persistentDataPath + "/" + guid + ".data", FileMode.Append));
		FileSize = writer.BaseStream.Length;
	}

	/// <summary>
	/// Starts at most one upload at a time by hosting a GameDataUploader on a scene-surviving
	/// GameObject. This profile's handlers are subscribed before the caller's, so multicast
	/// invocation runs them first, and writing has resumed by the time the caller's callback runs.
	/// </summary>
	void upload(Action _onSuccess , Action _onFailed)
	{
		if(!Enable)
			return;

		if(Uploading)
		{
			Debug.LogError("Already uploading");
			return;
		}

		try
		{
			GameObject uploader = new GameObject();
			GameObject.DontDestroyOnLoad(uploader);
			uploader.name = "uploader";
			GameDataUploader component = uploader.AddComponent<GameDataUploader>();
			component.Profile = this;
			component.OnSucceed += this.onSuccess;
			component.OnFailed += this.onFailed;
			if(_onSuccess != null)
				component.OnSucceed += _onSuccess;
			if(_onFailed != null)
				component.OnFailed += _onFailed;
		}
		catch (Exception e)
		{	
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// GameDataHelper serves only as a MonoBehaviour to run the coroutine; the host object survives
	/// scene loads until the coroutine destroys it.
	/// </summary>
	void uploadEmptyData()
	{		
		GameObject emptyUploader = new GameObject();
		GameObject.DontDestroyOnLoad(emptyUploader);
		emptyUploader.name = "uploaderEmpty";
		GameDataHelper component = emptyUploader.AddComponent<GameDataHelper>();
		component.StartCoroutine(uploadEmptyData(emptyUploader));
	}

	/// <summary>
	/// A failure while filling the form is logged and the request is still sent with whatever
	/// fields were added.
	/// </summary>
	IEnumerator uploadEmptyData(GameObject obj)
	{
		WWWForm form = new WWWForm();
		
		try
		{
			form.AddField("user", ConfigFile.UserId);
			form.AddField("accessToken", ConfigFile.UserToken);
			string playerName = PlayerPrefsWrapper.GetString("playerName", string.Empty);
			form.AddField("userName", playerName);
			string gui = PlayerPrefsWrapper.GetString("GUI", string.Empty);
			form.AddField("guid", gui);
			form.AddField("version", 12);
			form.AddField("bundle", GameConfig.bundleIdentifier);
		}
		catch (Exception e)
		{	
			Debug.LogException(e);
		}
		string url = ConfigFile.SERVER_URL + "PostGameData";
		WWW www = RequestManager.Get(url, form);
		yield return www;
		
		// The host object is destroyed once the request completes, whatever its result.
		GameObject.Destroy(obj);
	}

	#endregion

	/// <summary>
	/// Nulls the field before closing, so the writer thread sees null and stops using the stream
	/// instead of writing to a closed one. Only onSuccess or onFailed open a new writer.
	/// </summary>
	public void FlushAndClose()
	{
		BinaryWriter _writer = writer;
		writer = null;

		if(_writer != null)
		{
			_writer.Flush();
			_writer.Close();
		}
	}

	/// <summary>
	/// Reflection lookup by name; Type.GetField(string) finds only public fields, so private state
	/// cannot be read this way. An unknown name logs an error and returns a boxed int 0.
	/// </summary>
	public object GetFieldValue(string name)
	{
		FieldInfo f = this.GetType().GetField(name);
		if(f == null)
		{
			Debug.LogError("field " + name + " is not fount in " + this.GetType());
			return 0;
		}
		return f.GetValue(this);
	}
	
	/// <summary>
	/// Replaces local counters with the server's values, then saves them. Some fields sum two reply
	/// values; for example, easy_score 3 plus easy_cones 4 gives ConeEasyCount 7. done_AirTime is
	/// derived rather than copied: it is true only when AirTimeTotal is above 0.
	/// </summary>
	public void SetData(PostGameDataReturn postReply)
	{
		done_Goal = postReply.achivements.done_goal;
		GoalCount = postReply.achivements.goal_count;
		ConeEasyCount = postReply.easy_score + postReply.achivements.easy_cones;
		ConeMediumCount = postReply.medium_score + postReply.achivements.medium_cones;
		ConeHardCount = postReply.hard_score + postReply.achivements.hard_cones;
		ConeMultiCount = postReply.multi_score + postReply.achivements.multi_cones;
		MYXP = postReply.score;
		day_xp = postReply.day_score;
		week_xp = postReply.week_score;
		month_xp = postReply.month_score;
		competition_xp = postReply.competition_score;
		wheelie_v1 = postReply.achivements.wheelie_v1;
		
		WheeliePeriod = (float)postReply.achivements.wheelie;
		AirTimeBest = (float)postReply.achivements.air_time_best;
		AirTimeTotal = (float)postReply.achivements.air_time_total;
		Wheelie1 = postReply.achivements.wheelie_1;
		Wheelie2 = postReply.achivements.wheelie_2;
		Wheelie3 = postReply.achivements.wheelie_3;
		Wheelie4 = postReply.achivements.wheelie_4;
		if(AirTimeTotal > 0)
			done_AirTime = true;
		else
			done_AirTime = false;
		done_Wheelie = postReply.achivements.done_Wheelie;
		done_SideWheel = postReply.achivements.done_SideWheel;
		done_BlownTire = postReply.achivements.done_BlownTire;
		TyreBurst2 = postReply.achivements.two_tyres_burst;
		TyreBurst4 = postReply.achivements.four_tyres_burst;
		done_BulbBurstSingle = postReply.achivements.done_BulbBurstSingle;
		BulbBurst5 = postReply.achivements.airport_burst_5;
		BulbBurst20 = postReply.achivements.airport_burst_20;
		BulbBurst200 = postReply.achivements.airport_burst_200;
		done_Doughnut = postReply.achivements.done_Doughnut;
		Donut10 = postReply.achivements._360_10;
		Donut20 = postReply.achivements._360_20;
		Donut50 = postReply.achivements._360_50;
		FireDriftSolo = postReply.achivements.fire_drift_solo;
		FireDriftMulti = postReply.achivements.fire_drift_multi;
		FireDriftMulti5 = postReply.achivements.fire_drift_multi_5;
		VideoRecordedCount = postReply.achivements.video_recorded;
		done_RecordVideo = postReply.achivements.done_RecordVideo;		
		CreditVisit = postReply.achivements.credit_visit;
		DuneTime = postReply.achivements.dune.ToString();		
		dune_1_seconds = postReply.achivements.dune_1_seconds;
		dune_2_seconds = postReply.achivements.dune_2_seconds;
		dune_3_seconds = postReply.achivements.dune_3_seconds;
		dune_4_seconds = postReply.achivements.dune_4_seconds;
		dune_5_seconds = postReply.achivements.dune_5_seconds;

		snowman_hit = postReply.achivements.snowman_hit;
		done_SnowManBursted = postReply.achivements.done_SnowManBursted;
		snowman_hat_off = postReply.achivements.snowman_hat_off;
		done_HatsOff = postReply.achivements.done_HatsOff;
		DidValidateScore = 1;
		gold_medals = postReply.gold_medals;
		silver_medals = postReply.silver_medals;
		bronze_medals = postReply.bronze_medals;
		ad_video_watched_max = postReply.ad_video_watched_max;
		ad_video_watched = postReply.achivements.ad_video_watched + postReply.achivements.ad_video_watched_v1;
		// Assigns the reply's dictionary objects themselves, so later increments change those
		// instances.
		ad_video_watched_cars = postReply.achivements.car_ad_video_watched;
		share_clicked = postReply.achivements.share_clicked;
		profile_page_visited = postReply.achivements.profile_page_visited;
		falcon_sits_on_car_hood = postReply.achivements.falcon_sits_on_car_hood;
		done_FalconSitsOnCarHood = postReply.achivements.done_FalconSitsOnCarHood;
		tiger_hits = postReply.achivements.tiger_hits;
		done_TigerHits = postReply.achivements.done_TigerHits;
		raceTime = postReply.achivements.race;
		rank = postReply.rank;

		// Marks the profile loaded so a later Get does not overwrite these values from disk;
		// SaveProfile then makes the .profile file match the server.
		loaded = true;
		SaveProfile();
	}

	bool loaded = false;

	public bool done_Goal;
	public int GoalCount;
	public int ConeEasyCount;
	public int ConeMediumCount;
	public int ConeHardCount;
	public int ConeMultiCount;
	public int MYXP;
	public int day_xp;
	public int week_xp;
	public int month_xp;
	public int competition_xp;
	public int wheelie_v1;
	public float WheeliePeriod;
	public float AirTimeBest;
	public float AirTimeTotal;
	public int Wheelie1;
	public int Wheelie2;
	public int Wheelie3;
	public int Wheelie4;
	public int TyreBurst2;
	public int TyreBurst4;
	public int BulbBurst5;
	public int BulbBurst20;
	public int BulbBurst200;
	public int Donut10;
	public int Donut20;
	public int Donut50;
	public int FireDriftSolo;
	public int FireDriftMulti;
	public int FireDriftMulti5;
	public int VideoRecordedCount;
	public bool done_RecordVideo;
	public int CreditVisit;
	public string DuneTime;
	public int dune_1_seconds;
	public int dune_2_seconds;
	public int dune_3_seconds;
	public int dune_4_seconds;
	public int dune_5_seconds;
	public int snowman_hit;
	public bool done_SnowManBursted;
	public int snowman_hat_off;
	public bool done_HatsOff;
	public int DidValidateScore;
	public int gold_medals;
	public int silver_medals;
	public int bronze_medals;
	public int ad_video_watched;
	public int profile_page_visited;
	public int falcon_sits_on_car_hood;
	public bool done_FalconSitsOnCarHood;
	public int tiger_hits;
	public bool done_TigerHits;
	public double raceTime;
	public float driftOnlineRank;
	public bool done_BulbBurstSingle;
	public bool done_BlownTire;
	public bool done_Doughnut;
	public bool done_Wheelie;
	public bool done_SideWheel;
	/// <summary>
	/// Set by _SessionStarted and cleared by the finish and close handlers. Most per-session
	/// handlers read it directly and so expect a session to be running; _Donut instead returns
	/// early when it is null.
	/// </summary>
	SessionV0 currentSession;
	public RelayGUIInput rInput;
	/// <summary>
	/// Default used until Load reads a file above version 0.1 or SetData runs.
	/// </summary>
	public int rank = 10000;
	public bool done_AirTime = true;
	/// <summary>
	/// Every started session is appended here.
	/// </summary>
	List<SessionV0> sessions = new List<SessionV0>();

	/// <summary>
	/// Reads fields in exactly the order SaveProfile writes them, skipping those whose version gate
	/// the stored file fails. Any change to SaveProfile's layout must be mirrored here with a new
	/// gate. competition_xp and done_AirTime are not part of this file.
	/// </summary>
	void Load()
	{		
		FileStream fileStream = null;
		string p;
		try
		{
			p = guid;
			// FileMode.Open throws when there is no profile yet; that is logged and the defaults
			// are kept.
			fileStream = new FileStream(Application.persistentDataPath + "/" + p + ".profile", FileMode.Open);
		}
		catch (Exception e)
		{	
			Debug.LogException(e);
			return;
		}

		BinaryReader reader = null;

		try
		{
			reader = new BinaryReader(fileStream);

			float prevVersion = reader.ReadSingle();

			// A file written with the current 0.8 passes every gate below, so every field is read.
			if(prevVersion > 0.5f)
			{
				done_Goal = reader.ReadBoolean();
				GoalCount = reader.ReadInt32();
			}
			ConeEasyCount = reader.ReadInt32();
			ConeMediumCount = reader.ReadInt32();
			ConeHardCount = reader.ReadInt32();
			ConeMultiCount = reader.ReadInt32();
			MYXP = reader.ReadInt32();
			day_xp = reader.ReadInt32();
			week_xp = reader.ReadInt32();
			month_xp = reader.ReadInt32();
			wheelie_v1 = reader.ReadInt32();
			WheeliePeriod = reader.ReadSingle();
			if(prevVersion > 0.4f)
			{
				AirTimeBest = reader.ReadSingle();
				AirTimeTotal = reader.ReadSingle();
			}
			Wheelie1 = reader.ReadInt32();
			Wheelie2 = reader.ReadInt32();
			Wheelie3 = reader.ReadInt32();
			Wheelie4 = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_Wheelie = reader.ReadBoolean();
				done_SideWheel = reader.ReadBoolean();
				done_BlownTire = reader.ReadBoolean();
			}
			TyreBurst2 = reader.ReadInt32();
			TyreBurst4 = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_BulbBurstSingle = reader.ReadBoolean();
			}
			BulbBurst5 = reader.ReadInt32();
			BulbBurst20 = reader.ReadInt32();
			BulbBurst200 = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_Doughnut = reader.ReadBoolean();
			}
			Donut10 = reader.ReadInt32();
			Donut20 = reader.ReadInt32();
			Donut50 = reader.ReadInt32();
			FireDriftSolo = reader.ReadInt32();
			FireDriftMulti = reader.ReadInt32();
			FireDriftMulti5 = reader.ReadInt32();
			VideoRecordedCount = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_RecordVideo = reader.ReadBoolean();
			}
			CreditVisit = reader.ReadInt32();
			DuneTime = reader.ReadString();
			dune_1_seconds = reader.ReadInt32();	
			dune_2_seconds = reader.ReadInt32();
			dune_3_seconds = reader.ReadInt32();
			dune_4_seconds = reader.ReadInt32();
			dune_5_seconds = reader.ReadInt32();
			snowman_hit = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_SnowManBursted = reader.ReadBoolean();
			}
			snowman_hat_off = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_HatsOff = reader.ReadBoolean();
			}
			DidValidateScore = reader.ReadInt32();
			gold_medals = reader.ReadInt32();
			silver_medals = reader.ReadInt32();
			bronze_medals = reader.ReadInt32();
			ad_video_watched_max = reader.ReadInt32();
			ad_video_watched = reader.ReadInt32();
			profile_page_visited = reader.ReadInt32();
			falcon_sits_on_car_hood = reader.ReadInt32();
			if(prevVersion > 0.3f)
			{
				done_FalconSitsOnCarHood = reader.ReadBoolean();
			}
			// Files above 0.1 carry tiger_hits and rank; done_TigerHits sits between them only
			// above 0.3.
			if(prevVersion > 0.1f)
			{
				tiger_hits = reader.ReadInt32();
				if(prevVersion > 0.3f)
				{
					done_TigerHits = reader.ReadBoolean();
				}
				rank = reader.ReadInt32();
			}
			// Stored as a count followed by that many string key and Int32 value pairs; a count of
			// 0 gives an empty dictionary.
			if(prevVersion > 0.2f)
			{
				ad_video_watched_cars = new Dictionary<string, int>();
				int carCount = reader.ReadInt32();
				for(int i =0; i< carCount; i++)
				{
					string key = reader.ReadString();
					ad_video_watched_cars[key] = reader.ReadInt32();
				}
			}
			if(prevVersion > 0.7f)
			{
				share_clicked = new Dictionary<string, int>();
				int shareCount = reader.ReadInt32();
				for(int i =0; i< shareCount; i++)
				{
					string key = reader.ReadString();
					share_clicked[key] = reader.ReadInt32();
				}
			}
			Debug.Log("Reading profile done");
		}
		catch (Exception e)
		{	
			Debug.LogException(e);
		}
		// Closing the BinaryReader also closes the underlying FileStream.
		reader.Close();

	}

	/// <summary>
	/// FileMode.Create truncates any previous file, and the current version is always written
	/// first, so every gated field is included.
	/// </summary>
	public void SaveProfile()
	{

		FileStream fileStream = null;
		string p;
		try
		{
			p = guid;
			fileStream = new FileStream(Application.persistentDataPath + "/" + p + ".profile", FileMode.Create);
		}
		catch (System.Exception ex)
		{	
			Debug.LogException(ex);
			return;
		}
		
		BinaryWriter writer = null;
		
		try
		{
			writer = new System.IO.BinaryWriter(fileStream);

			writer.Write(version);
			writer.Write(done_Goal);
			writer.Write(GoalCount);
			writer.Write(ConeEasyCount);
			writer.Write(ConeMediumCount);
			writer.Write(ConeHardCount);
			writer.Write(ConeMultiCount);
			writer.Write(MYXP);
			writer.Write(day_xp);
			writer.Write(week_xp);
			writer.Write(month_xp);
			writer.Write(wheelie_v1);
			writer.Write(WheeliePeriod);
			writer.Write(AirTimeBest);
			writer.Write(AirTimeTotal);
			writer.Write(Wheelie1);
			writer.Write(Wheelie2);
			writer.Write(Wheelie3);
			writer.Write(Wheelie4);
			writer.Write(done_Wheelie);
			writer.Write(done_SideWheel);
			writer.Write(done_BlownTire);
			writer.Write(TyreBurst2);
			writer.Write(TyreBurst4);
			writer.Write(done_BulbBurstSingle);
			writer.Write(BulbBurst5);
			writer.Write(BulbBurst20);
			writer.Write(BulbBurst200);
			writer.Write(done_Doughnut);
			writer.Write(Donut10);
			writer.Write(Donut20);
			writer.Write(Donut50);
			writer.Write(FireDriftSolo);
			writer.Write(FireDriftMulti);
			writer.Write(FireDriftMulti5);
			writer.Write(VideoRecordedCount);
			writer.Write(done_RecordVideo);
			writer.Write(CreditVisit);
			// BinaryWriter.Write(string) throws on null, so a missing DuneTime is stored as an
			// empty string, which Load reads back as empty.
			if(string.IsNullOrEmpty(DuneTime))
				writer.Write(string.Empty);
			else
				writer.Write(DuneTime);
			writer.Write(dune_1_seconds);	
			writer.Write(dune_2_seconds);
			writer.Write(dune_3_seconds);
			writer.Write(dune_4_seconds);
			writer.Write(dune_5_seconds);
			writer.Write(snowman_hit);
			writer.Write(done_SnowManBursted);
			writer.Write(snowman_hat_off);
			writer.Write(done_HatsOff);
			writer.Write(DidValidateScore);
			writer.Write(gold_medals);
			writer.Write(silver_medals);
			writer.Write(bronze_medals);
			writer.Write(ad_video_watched_max);
			writer.Write(ad_video_watched);
			writer.Write(profile_page_visited);
			writer.Write(falcon_sits_on_car_hood);
			writer.Write(done_FalconSitsOnCarHood);
			writer.Write(tiger_hits);
			writer.Write(done_TigerHits);
			writer.Write(rank);
			// A null or empty dictionary is stored as count 0, which Load turns into an empty
			// dictionary.
			if(ad_video_watched_cars == null || ad_video_watched_cars.Count == 0)
			{
				writer.Write(0);
			}
			else
			{
				writer.Write(ad_video_watched_cars.Count);
				// Snapshot of the keys, so they can be taken by index in the loop that follows.
				List<string> orderedCars = ad_video_watched_cars.Keys.ToList();
				for(int i = 0; i < ad_video_watched_cars.Count; i ++)
				{
					string car = orderedCars[i];
					if(string.IsNullOrEmpty(car))
					{
						writer.Write(string.Empty);
					}
					else
					{
						writer.Write(car);
					}
					writer.Write(ad_video_watched_cars[car]);
				}
			}
			if(share_clicked == null || share_clicked.Count == 0)
			{
				writer.Write(0);
			}
			else
			{
				writer.Write(share_clicked.Count);
				List<string> orderedShare = share_clicked.Keys.ToList();
				for(int i = 0; i < share_clicked.Count; i ++)
				{
					string share = orderedShare[i];
					if(string.IsNullOrEmpty(share))
					{
						writer.Write(string.Empty);
					}
					else
					{
						writer.Write(share);
					}
					writer.Write(share_clicked[share]);
				}
			}
			Debug.Log("Writing profile done");
		}
		catch (System.Exception ex)
		{	
			Debug.LogException(ex);
		}
		writer.Close();

	}

	#region multiplayer
	
	void _ProfilePageVisited()
	{
		if(!Enable)
			return;

		ProfilePageVisitedV0 act = new ProfilePageVisitedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void ProfilePageVisited()
	{
		if(!Enable)
			return;

		Current._ProfilePageVisited();
	}
	
	void _JoinArea(string areaName)
	{
		if(!Enable)
			return;

		JoinAreaV0 act = new JoinAreaV0();
		act.Time = DateTime.UtcNow.ToOADate();
		act.area = areaName;
		AddAction(act);
	}
	
	public static void JoinArea(string areaName)
	{
		if(!Enable)
			return;

		Current._JoinArea(areaName);
	}
	
	void _EndGame(int result, int rank, int max_players, float duration)
	{
		if(!Enable)
			return;

		EndGameV0 act = new EndGameV0();
		act.Time = DateTime.UtcNow.ToOADate();
		act.result = result;
		act.rank = rank;
		act.max_players = max_players;
		act.duration = duration;
		AddAction(act);
	}
	
	public static void EndGame(int result , int rank , int max_players , float duration)
	{
		if(!Enable)
			return;

		Current._EndGame(result,rank,max_players,duration);		
	}
	
	#endregion

	/// <summary>
	/// Turns on LockWriting, so actions from the whole session accumulate in the queue and are
	/// written only after it ends. The new SessionV0 keeps the mode, the difficulty and the
	/// per-session counters used by the donut, tyre, bulb and wheelie handlers.
	/// </summary>
	void _SessionStarted(SessionV0.GameMode mode , SessionV0.GameDifficulty difficulty, string car, bool isPrivate)
	{
		if(!Enable)
			return;

		LockWriting = true;
		currentSession = new SessionV0();
		currentSession.Mode = mode;
		currentSession.Difficulty = difficulty;
		sessions.Add(currentSession);
		SessionStartedV2 act = new SessionStartedV2();
		act.Time = DateTime.UtcNow.ToOADate();
		act.mode = mode;
		act.difficulty = difficulty;
		act.car = car;
		act.isPrivate = isPrivate;
		AddAction(act);
	}
	
	public static void SessionStarted(string carModel, SessionV0.GameMode mode, SessionV0.GameDifficulty difficulty, bool isPrivate = false)
	{
		if(!Enable)
			return;

		Current._SessionStarted(mode,difficulty, carModel, isPrivate);
	}

	/// <summary>
	/// The finish action is queued before LockWriting is released, so it is written together with
	/// the rest of the session's actions.
	/// </summary>
	void _SessionFinished()
	{
		if(!Enable)
			return;

		currentSession = null;
		SessionFinishedV0 act = new SessionFinishedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		LockWriting = false;
	}
	
	public static void SessionFinished()
	{
		if(!Enable)
			return;

		Current._SessionFinished();
	}

	void _SessionClosedByUser()
	{
		if(!Enable)
			return;

		currentSession = null;
		SessionClosedByUserV0 act = new SessionClosedByUserV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		LockWriting = false;
	}
	
	public static void SessionClosedByUser()
	{
		if(!Enable)
			return;

		Current._SessionClosedByUser();
	}

	void _ConeSpawnedAt(Vector3 pos)
	{
		if(!Enable)
			return;
		
		ConeSpawnedV0 act = new ConeSpawnedV0();
		act.pos = pos;
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void ConeSpawnedAt(Vector3 pos)
	{
		if(!Enable)
			return;

		Current._ConeSpawnedAt(pos);
	}

	void _ItemSpawnedAt(Vector3 pos, int item)
	{
		if(!Enable)
			return;
		
		ItemSpawnedV0 act = new ItemSpawnedV0();
		act.pos = pos;
		act.item = item;
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void ItemSpawnedAt(Vector3 pos, int item)
	{
		if(!Enable)
			return;
		
		Current._ItemSpawnedAt(pos, item);
	}
	
	/// <summary>
	/// Maps item names to the ids used by _ItemCollectedAt; any other name gives -1.
	/// </summary>
	public static int GetItemID(string item)
	{
		if(item == "1Nos")
			return 0;
		if(item == "1Smoke")
			return 1;
		if(item == "10XP")
			return 2;
		return -1;
	}
	
	/// <summary>
	/// XP depends on mode and difficulty and uses lifetime counters. Multiplayer and club events
	/// give 1 XP per cone; Easy gives 1 on every 7th cone, Medium on every 5th and Hard on every
	/// 3rd. For example, ConeHardCount going from 5 to 6 gives 1 XP because 6 % 3 == 0.
	/// </summary>
	void _ConeCollectedAt(Vector3 pos)
	{
		if(!Enable)
			return;
		
		ConeCollectedV0 act = new ConeCollectedV0();
		act.pos = pos;
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);

		if(currentSession.Mode == SessionV0.GameMode.Multiplayer || currentSession.Mode == SessionV0.GameMode.ClubEvent)
		{
			ConeMultiCount ++;
			addXP(1);
		}
		else if(currentSession.Difficulty == SessionV0.GameDifficulty.Easy)
		{
			ConeEasyCount ++;
			if(ConeEasyCount %7==0)
				addXP(1);
		}
		else if(currentSession.Difficulty == SessionV0.GameDifficulty.Medium)
		{
			ConeMediumCount ++;
			if(ConeMediumCount %5==0)
				addXP(1);
		}
		else if(currentSession.Difficulty == SessionV0.GameDifficulty.Hard)
		{
			ConeHardCount ++;
			if(ConeHardCount %3==0)
				addXP(1);
		}
	}
	
	public static void ConeCollectedAt(Vector3 pos)
	{
		if(!Enable)
			return;

		Current._ConeCollectedAt(pos);
	}

	/// <summary>
	/// Counts and rewards goals only in Multiplayer or Free mode: 1 XP each, plus 10 for the first.
	/// The achievement unlock is requested on every goal, while the action is queued in any mode.
	/// </summary>
	void _GoalAt(Vector3 pos)
	{
		if(!Enable)
			return;
		
		GoalV0 act = new GoalV0();
		act.pos = pos;
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		if(currentSession.Mode == SessionV0.GameMode.Multiplayer || currentSession.Mode == SessionV0.GameMode.Free)
		{
			GoalCount ++;
			addXP(1);
			if(!done_Goal)
			{
				addXP(10);
				done_Goal = true;
			}
			if(done_Goal)
				AchievementsHandler.Unlock(AchievementsHandler.Achievements.Goal);
		}
	}
	
	public static void GoalAt(Vector3 pos)
	{
		if(!Enable)
			return;
		
		Current._GoalAt(pos);
	}

	/// <summary>
	/// Item 0 adds 10 nitro, 1 adds 10 smoke, 2 gives 10 XP and 3 adds 10 effect; any other id is
	/// only logged as an action.
	/// </summary>
	void _ItemCollectedAt(Vector3 pos, int item)
	{
		if(!Enable)
			return;
		
		ItemCollectedV0 act = new ItemCollectedV0();
		act.pos = pos;
		act.item = item;
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
		if(item == 0)
			GameSession.instance.AddNos(10);
		else if (item == 1)
			GameSession.instance.AddSmoke(10);
		else if (item == 2)
			Current.addXP(10);
		else if (item == 3)
		{
			GameSession.instance.AddEffect(10);
		}
	}
	
	public static void ItemCollectedAt(Vector3 pos, int item)
	{
		if(!Enable)
			return;
		
		Current._ItemCollectedAt(pos, item);
	}
	
	
	void _FireDrift()
	{
		if(!Enable)
			return;
		
		FireDriftV0 act = new FireDriftV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
	}
	
	public static void FireDrift()
	{
		if(!Enable)
			return;
		
		Current._FireDrift();
	}
	
	/// <summary>
	/// The per-session count is checked against each threshold independently. The 100th donut of a
	/// session bumps Donut50, Donut20 and Donut10 and gives 5 + 1 = 6 XP. The first donut ever
	/// gives an extra 500.
	/// </summary>
	void _Donut()
	{
		if(!Enable)
			return;

		if(currentSession == null)
		{
			return;
		}
		
		DonutV2 act = new DonutV2();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
		currentSession.Donut ++;
		if(currentSession.Donut%50 == 0)
		{
			Donut50 ++ ;
			addXP(5);
		}
		if(currentSession.Donut%20 == 0)
		{
			Donut20 ++ ;
			addXP(1);
		}
		if(currentSession.Donut%10 == 0)
		{
			Donut10 ++ ;
		}
		if(!done_Doughnut)
		{
			addXP(500);
			done_Doughnut = true;
		}
		if(done_Doughnut)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.Doughnut);
	}

	public static void Donut()
	{
		if(!Enable)
			return;
		
		Current._Donut();
	}
	
	/// <summary>
	/// Every period adds to WheeliePeriod; only periods of at least one second give 1 XP and count
	/// in wheelie_v1. The front, rear and side wrappers call this after their own handler, so each
	/// such wheelie queues two actions.
	/// </summary>
	void _Wheelie(float period)
	{
		if(!Enable)
			return;
		
		WheelieV1 act = new WheelieV1();
		act.Time = DateTime.UtcNow.ToOADate();
		act.period = period;
		AddAction(act);
		
		WheeliePeriod += period;
		if(period >= 1)
		{
			addXP(1);
			wheelie_v1 ++;
		}
	}

	public static void Wheelie(float period)
	{
		if(!Enable)
			return;
		
		Current._Wheelie(period);
	}

	/// <summary>
	/// Periods under one second are not recorded at all. Longer ones add to the total and may
	/// replace AirTimeBest; the first one gives 500 XP when done_AirTime is false.
	/// </summary>
	void _AirTime(float period)
	{
		if(!Enable)
			return;
		
		if(period >= 1)
		{
			AirTimeV0 act = new AirTimeV0();
			act.Time = DateTime.UtcNow.ToOADate();
			act.period = period;
			AddAction(act);
			
			AirTimeTotal += period;
			if(period > AirTimeBest)
				AirTimeBest = period;
			if(!done_AirTime)
			{
				addXP(500);
				done_AirTime = true;
			}
		}
		if(done_AirTime)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.AirTime);
	}
	
	public static void AirTime(float period)
	{
		if(!Enable)
			return;
		
		Current._AirTime(period);
	}

	/// <summary>
	/// Shares done_Wheelie with the rear handler, so only the first front or rear wheelie of at
	/// least one second earns the 500 XP.
	/// </summary>
	void _Wheelie_Front(float period)
	{
		if(!Enable)
			return;
		
		if(period >= 1)
		{
			WheelieFrontV0 act = new WheelieFrontV0();
			act.Time = DateTime.UtcNow.ToOADate();
			AddAction(act);
			
			currentSession.WheelieFront ++;
			
			if(!done_Wheelie)
			{
				addXP(500);
				done_Wheelie = true;
			}
		}
		if(done_Wheelie)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.Wheelie);
	}
	
	public static void Wheelie_Front(float period)
	{
		if(!Enable)
			return;
		
		Current._Wheelie_Front(period);
		Current._Wheelie(period);
	}
	
	void _Wheelie_Rear(float period)
	{
		if(!Enable)
			return;
		
		if(period >= 1)
		{
			WheelieRearV0 act = new WheelieRearV0();
			act.Time = DateTime.UtcNow.ToOADate();
			AddAction(act);
			
			currentSession.WheelieRear ++;
			
			if(!done_Wheelie)
			{
				addXP(500);
				done_Wheelie = true;
			}
		}
		if(done_Wheelie)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.Wheelie);
	}
	
	public static void Wheelie_Rear(float period)
	{
		if(!Enable)
			return;
		
		Current._Wheelie_Rear(period);
		Current._Wheelie(period);
	}
	
	void _Wheelie_Side(float period)
	{
		if(!Enable)
			return;
		
		if(period >= 1)
		{
			WheelieSideV0 act = new WheelieSideV0();
			act.Time = DateTime.UtcNow.ToOADate();
			AddAction(act);
			
			currentSession.WheelieSide ++;
			
			if(!done_SideWheel)
			{
				addXP(500);
				done_SideWheel = true;
			}
		}
		if(done_SideWheel)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.SideWheel);
	}
	
	public static void Wheelie_Side(float period)
	{
		if(!Enable)
			return;
		
		Current._Wheelie_Side(period);
		Current._Wheelie(period);
	}
	
	/// <summary>
	/// Each call adds one to the session's TyreBurst, whatever count is passed. On the 4th burst of
	/// a session, TyreBurst4 and TyreBurst2 both rise and 2 + 1 = 3 XP is given.
	/// </summary>
	void _TyreBurst(int count)
	{
		if(!Enable)
			return;
		
		TyreBurstV2 act = new TyreBurstV2();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
		currentSession.TyreBurst += 1;
		if(currentSession.TyreBurst%4==0)
		{
			TyreBurst4 ++;
			addXP(2);
		}
		if(currentSession.TyreBurst%2==0)
		{
			TyreBurst2 ++;
			addXP(1);
		}
		
		if(!done_BlownTire)
		{
			addXP(500);
			done_BlownTire = true;
		}
		if(done_BlownTire)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.BlownTire);
	}
	
	public static void TyreBurst(int count = 1)
	{
		if(!Enable)
			return;
		
		Current._TyreBurst(count);
	}
	
	/// <summary>
	/// On the 200th bulb of a session, all three counters rise and 10 + 1 = 11 XP is given; the
	/// 5-bulb tier gives no XP.
	/// </summary>
	void _BulbBurst()
	{
		if(!Enable)
			return;
		
		BulbBurstV2 act = new BulbBurstV2();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
		currentSession.BulbBurst ++;
		if(currentSession.BulbBurst%200==0)
		{
			BulbBurst200 ++;
			addXP(10);
		}
		if(currentSession.BulbBurst%20==0)
		{
			BulbBurst20 ++;
			addXP(1);
		}
		if(currentSession.BulbBurst%5==0)
		{
			BulbBurst5++;
		}
		
		if(!done_BulbBurstSingle)
		{
			addXP(500);
			done_BulbBurstSingle = true;
		}
		if(done_BulbBurstSingle)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.BulbBurstSingle);
	}
	
	public static void BulbBurst()
	{
		if(!Enable)
			return;
		
		Current._BulbBurst();
	}
	
	/// <summary>
	/// 500 XP on the first snowman ever and 1 XP on each later one; snowman_hit counts every hit.
	/// </summary>
	void _SnowManBursted()
	{
		if(!Enable)
			return;
		
		SnowManBurstedV2 act = new SnowManBurstedV2();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);

		if(!done_SnowManBursted)
		{
			addXP(500);
			done_SnowManBursted = true;
		}
		else
			addXP(1);

		snowman_hit++;
		if(done_SnowManBursted)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.SnowManBursted);
	}
	
	public static void SnowManBursted()
	{
		if(!Enable)
			return;
		
		Current._SnowManBursted();
	}
	
	void _MogaInitialized()
	{
		if(!Enable)
			return;
		
		MogaInitializedV0 act = new MogaInitializedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void MogaInitialized()
	{
		if(!Enable)
			return;
		
		Current._MogaInitialized();
	}

	/// <summary>
	/// 500 XP on the first hat ever and 5 XP on each later one.
	/// </summary>
	void _HatsOff()
	{
		if(!Enable)
			return;
		
		HatsOffV1 act = new HatsOffV1();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);

		if(!done_HatsOff)
		{
			addXP(500);
			done_HatsOff = true;
		}
		else
			addXP(5);
		snowman_hat_off++;
		if(done_HatsOff)
			AchievementsHandler.Unlock(AchievementsHandler.Achievements.HatsOff);
	}
	
	public static void HatsOff()
	{
		if(!Enable)
			return;
		
		Current._HatsOff();
	}
	
	void _NosUsed()
	{
		if(!Enable)
			return;
		
		NosUsedV0 act = new NosUsedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void NosUsed()
	{
		if(!Enable)
			return;
		
		Current._NosUsed();
	}

	void _SupplyUsed()
	{
		if(!Enable)
			return;
		
		SupplyUsedV0 act = new SupplyUsedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void SupplyUsed()
	{
		if(!Enable)
			return;

		Current._SupplyUsed();
	}

	void _LikeUsed(string id, string bundle)
	{
		if(!Enable)
			return;
		
		LikeUsedV0 act = new LikeUsedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		act.id = id;
		act.bundle = bundle;
		
		AddAction(act);
	}
	
	public static void LikeUsed(string id, string bundle)
	{
		if(!Enable)
			return;
		
		Current._LikeUsed(id, bundle);
	}

	void _SmokeUsed()
	{
		if(!Enable)
			return;
		
		SmokeUsedV0 act = new SmokeUsedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void SmokeUsed()
	{
		if(!Enable)
			return;
		
		Current._SmokeUsed();
	}

	void _EffectUsed()
	{
		if(!Enable)
			return;
		
		EffectUsedV0 act = new EffectUsedV0();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
	}
	
	public static void EffectUsed()
	{
		if(!Enable)
			return;
		
		Current._EffectUsed();
	}

	/// <summary>
	/// Stores Time.time both in the action and in duneTimeStart for _DuneFinish to time against.
	/// </summary>
	void _DuneStart()
	{
		if(!Enable)
			return;
		
		DuneStartV0 act = new DuneStartV0();
		act.Time = UnityEngine.Time.time;
		AddAction(act);
		duneTimeStart = Time.time;
	}
	
	public static void DuneStart()
	{
		if(!Enable)
			return;
		
		Current._DuneStart();
	}

	/// <summary>
	/// -1 means no start has been recorded. The finish methods do not reset these values, so a
	/// finish without a new start times from the previous start.
	/// </summary>
	float duneTimeStart = -1;
	float dune2TimeStart = -1;
	float raceTimeStart = -1;
	float race2TimeStart = -1;
	float race3TimeStart = -1;

	/// <summary>
	/// The action is always queued, with the record count cast to short. XP is given only when a
	/// start was recorded: under 2 s gives 7, under 3 s gives 4, under 4 s gives 2, under 5 s gives
	/// 1, and slower gives 0. Starting at 10.0 and finishing at 12.5 gives 2.5 s, which earns 4 XP.
	/// </summary>
	void _DuneFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		DuneFinishV1 act = new DuneFinishV1();
		act.Time = UnityEngine.Time.time;
		act.recordCount = (short)_recordCount;
		act.recordPos = _recordPos;
		act.recordVel = _recordVel;
		AddAction(act);

		if(duneTimeStart == -1)
			return;
		
		float elapsedTime = Time.time - duneTimeStart;
		if(elapsedTime < 2)
		{
			addXP(7);
		}
		else if(elapsedTime < 3)
		{
			addXP(4);
		}
		else if(elapsedTime < 4)
		{
			addXP(2);
		}
		else if(elapsedTime < 5)
		{
			addXP(1);
		}
	}
	
	public static void DuneFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Current._DuneFinish(_recordPos, _recordVel, _recordCount);
	}
	
	void _Dune2Start()
	{
		if(!Enable)
			return;
		
		Dune2StartV0 act = new Dune2StartV0();
		act.Time = UnityEngine.Time.time;
		AddAction(act);
		dune2TimeStart = Time.time;
	}
	
	public static void Dune2Start()
	{
		if(!Enable)
			return;
		
		Current._Dune2Start();
	}
	
	/// <summary>
	/// Same XP tiers as _DuneFinish, timed from dune2TimeStart.
	/// </summary>
	void _Dune2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Dune2FinishV0 act = new Dune2FinishV0();
		act.Time = UnityEngine.Time.time;
		act.recordCount = (short)_recordCount;
		act.recordPos = _recordPos;
		act.recordVel = _recordVel;
		AddAction(act);

		if(dune2TimeStart == -1)
			return;
		
		float elapsedTime = Time.time - dune2TimeStart;
		if(elapsedTime < 2)
		{
			addXP(7);
		}
		else if(elapsedTime < 3)
		{
			addXP(4);
		}
		else if(elapsedTime < 4)
		{
			addXP(2);
		}
		else if(elapsedTime < 5)
		{
			addXP(1);
		}
	}
	
	public static void Dune2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Current._Dune2Finish(_recordPos, _recordVel, _recordCount);
	}

	void _RaceStart()
	{
		if(!Enable)
			return;
		
		RaceStartV0 act = new RaceStartV0();
		act.Time = UnityEngine.Time.time;
		AddAction(act);
		raceTimeStart = Time.time;
	}
	
	
	
	public static void RaceStart()
	{
		if(!Enable)
			return;
		
		Current._RaceStart();
	}
	
	/// <summary>
	/// Same XP tiers as _DuneFinish, timed from raceTimeStart.
	/// </summary>
	void _RaceFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		RaceFinishV1 act = new RaceFinishV1();
		act.Time = UnityEngine.Time.time;
		act.recordCount = (short)_recordCount;
		act.recordPos = _recordPos;
		act.recordVel = _recordVel;
		AddAction(act);

		if(raceTimeStart == -1)
			return;
		
		float elapsedTime = Time.time - raceTimeStart;
		if(elapsedTime < 2)
		{
			addXP(7);
		}
		else if(elapsedTime < 3)
		{
			addXP(4);
		}
		else if(elapsedTime < 4)
		{
			addXP(2);
		}
		else if(elapsedTime < 5)
		{
			addXP(1);
		}
	}
	
	public static void RaceFinish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Current._RaceFinish(_recordPos, _recordVel, _recordCount);
	}
	
	void _Race2Start()
	{
		if(!Enable)
			return;
		
		Race2StartV0 act = new Race2StartV0();
		act.Time = UnityEngine.Time.time;
		AddAction(act);
		race2TimeStart = Time.time;
	}
	
	public static void Race2Start()
	{
		if(!Enable)
			return;
		
		Current._Race2Start();
	}
	
	/// <summary>
	/// Same XP tiers as _DuneFinish, timed from race2TimeStart.
	/// </summary>
	void _Race2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Race2FinishV1 act = new Race2FinishV1();
		act.Time = UnityEngine.Time.time;
		act.recordCount = (short)_recordCount;
		act.recordPos = _recordPos;
		act.recordVel = _recordVel;
		AddAction(act);

		if(race2TimeStart == -1)
			return;
		
		float elapsedTime = Time.time - race2TimeStart;
		if(elapsedTime < 2)
		{
			addXP(7);
		}
		else if(elapsedTime < 3)
		{
			addXP(4);
		}
		else if(elapsedTime < 4)
		{
			addXP(2);
		}
		else if(elapsedTime < 5)
		{
			addXP(1);
		}
	}
	
	public static void Race2Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Current._Race2Finish(_recordPos, _recordVel, _recordCount);
	}
	
	void _Race3Start()
	{
		if(!Enable)
			return;
		
		Race3StartV0 act = new Race3StartV0();
		act.Time = UnityEngine.Time.time;
		AddAction(act);
		race3TimeStart = Time.time;
	}
	
	public static void Race3Start()
	{
		if(!Enable)
			return;
		
		Current._Race3Start();
	}
	
	/// <summary>
	/// Same XP tiers as _DuneFinish, timed from race3TimeStart.
	/// </summary>
	void _Race3Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Race3FinishV0 act = new Race3FinishV0();
		act.Time = UnityEngine.Time.time;
		act.recordCount = (short)_recordCount;
		act.recordPos = _recordPos;
		act.recordVel = _recordVel;
		AddAction(act);
		
		if(race3TimeStart == -1)
			return;
		
		float elapsedTime = Time.time - race3TimeStart;
		if(elapsedTime < 2)
		{
			addXP(7);
		}
		else if(elapsedTime < 3)
		{
			addXP(4);
		}
		else if(elapsedTime < 4)
		{
			addXP(2);
		}
		else if(elapsedTime < 5)
		{
			addXP(1);
		}
	}
	
	public static void Race3Finish(Vector3[] _recordPos, Vector3[] _recordVel, int _recordCount)
	{
		if(!Enable)
			return;
		
		Current._Race3Finish(_recordPos, _recordVel, _recordCount);
	}

	/// <summary>
	/// Only queues the action; share_clicked is not updated here.
	/// </summary>
	void _Share(string product)
	{
		ShareV1 act = new ShareV1();
		act.Time = UnityEngine.Time.time;
		act.product = product;
		AddAction(act);
	}

	public static void Share(string product)
	{
		if(!Enable)
			return;

		Current._Share(product);
	}

	/// <summary>
	/// Adds the same amount to the lifetime, day, week, month and competition totals, then raises
	/// OnAddXP with this profile and the boxed amount as data, on the caller's thread.
	/// </summary>
	void addXP(int count)
	{
		MYXP += count;
		day_xp += count;
		week_xp += count;
		month_xp += count;
		competition_xp += count;

		if(OnAddXP != null)
			OnAddXP(this , count);
	}

	/// <summary>
	/// 500 XP on the first hit ever and 1 XP on each later one; the unlock is requested on every
	/// hit.
	/// </summary>
	void _TigerHits()
	{
		if(!Enable)
			return;
		
		TigerHitsV1 act = new TigerHitsV1();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);

		if(!done_TigerHits)
		{
			addXP(500);
			done_TigerHits = true;
		}
		else
			addXP(1);
		tiger_hits++;
		AchievementsHandler.Unlock(AchievementsHandler.Achievements.TigerHits);
	}
	
	public static void TigerHits()
	{
		if(!Enable)
			return;
		
		Current._TigerHits();
	}

	void _VideoAdWatched(string car , bool nosReward)
	{
		if(!Enable)
			return;

		VideoAdWatchedV1 act = new VideoAdWatchedV1();
		act.Time = DateTime.UtcNow.ToOADate();
		act.car = car;
		act.nosReward = nosReward;
		AddAction(act);
	}
	
	/// <summary>
	/// Counters are updated on Current. An empty car name counts a general ad and may grant one
	/// nitro through PlayerPrefs and a GUI notice. A named car gains 100 per watch and unlocks once
	/// it reaches the car's maxAdCount; with maxAdCount 300, the third watch reaches 300 and
	/// triggers the unlock.
	/// </summary>
	public static void VideoAdWatched(string car , bool nosReward)
	{
		if(!Enable)
			return;

		Current._VideoAdWatched(car , nosReward);

		if(string.IsNullOrEmpty(car))
		{
			Current.ad_video_watched ++;
			if(nosReward)
			{
				int nos = PlayerPrefsWrapper.GetInt("NOS");
				PlayerPrefsWrapper.SetInt("NOS", nos + 1);
				GuiManager.SetGui(GuiManager.ShowYouGotNosFromVideoAd(), string.Empty);
			}
		}
		else
		{
			if(!Current.ad_video_watched_cars.ContainsKey(car))
				Current.ad_video_watched_cars[car] = 0;
			ProductConfiguration config = NetworkChecker.Instance.GetProductConfigById(car);
			if(config != null)
			{
				int downloadAdLimit = config.maxAdCount;
				Current.ad_video_watched_cars[car]+=100;
				if(Current.ad_video_watched_cars[car] >= downloadAdLimit)
				{
					if(ToggleUnlockButton.Instance != null)
						ToggleUnlockButton.Instance.UnlockCar();
				}
			}
			else{
				Debug.LogError("Car is not found = " + car);
			}
		}
	}

	/// <summary>
	/// 500 XP for the first recorded video and 1 XP for each later one; the unlock is requested
	/// every time.
	/// </summary>
	void _VideoRecorded()
	{
		if(!Enable)
			return;

		VideoRecordedV1 act = new VideoRecordedV1();
		act.Time = DateTime.UtcNow.ToOADate();
		AddAction(act);
		
		if(!done_RecordVideo)
		{
			addXP(500);
			done_RecordVideo = true;
		}
		else
			addXP(1);
		VideoRecordedCount++;
		AchievementsHandler.Unlock(AchievementsHandler.Achievements.RecordVideo);
	}
	
	public static void VideoRecorded()
	{
		if(!Enable)
			return;
		
		Current._VideoRecorded();
	}

}
