using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game chosen in the menus (type, difficulty, mode, room), kept across scenes, and the saved
/// replays: one file per slot, replay&lt;slot&gt;.dat in persistent storage (GameSession.SaveReplay
/// writes them), played back by seeking the session through the replay's recorded actions.
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>Number of replay slots; GetReplaies returns one entry per slot.</summary>
	public const int ReplaySlots = 10;

	/// <summary>"single player" or "multiplayer".</summary>
	public static string gameType = "single player";

	public static string gameDifficulty = "Easy";

	/// <summary>Name of the chosen ModeData, e.g. "Free Mode" or "Drift War".</summary>
	public static string gameMode = string.Empty;

	/// <summary>"Free" for a free-mode room, empty otherwise.</summary>
	public static string roomType = string.Empty;

	/// <summary>True while a saved replay is played; the session then records nothing.</summary>
	public static bool IsFullReplay;

	private static GameManager _instance;

	private GameSessionData replay;

	private bool playing;

	public static GameManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameManager");
				_instance = go.AddComponent<GameManager>();
				Object.DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	/// <summary>
	/// Logic the session runs: "multiplayer" for online games, "free" for Free Mode and "time"
	/// (time trial) otherwise.
	/// </summary>
	public static string gameLogicType
	{
		get
		{
			if (gameType == "multiplayer")
				return "multiplayer";
			if (gameMode == "Free Mode")
				return "free";
			return "time";
		}
	}

	/// <summary>A player who joined the room as a watcher ("watcher" player property).</summary>
	public static bool isWatcher
	{
		get
		{
			if (!PhotonNetwork.connected || PhotonNetwork.player == null)
				return false;
			ExitGames.Client.Photon.Hashtable props = PhotonNetwork.player.customProperties;
			return props.ContainsKey("watcher") && (bool)props["watcher"];
		}
	}

	private static string SlotPath(int slot)
	{
		return Application.persistentDataPath + "/replay" + slot + ".dat";
	}

	/// <summary>
	/// One entry per slot, null where the slot is empty or its file cannot be read, so indexes are
	/// slot numbers.
	/// </summary>
	public static List<GameSessionData> GetReplaies()
	{
		List<GameSessionData> list = new List<GameSessionData>();
		for (int i = 0; i < ReplaySlots; i++)
		{
			GameSessionData data = null;
			string path = SlotPath(i);
			if (File.Exists(path))
			{
				try
				{
					data = GameSessionData.Read(File.ReadAllBytes(path));
					data.slot = i;
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					data = null;
				}
			}
			list.Add(data);
		}
		return list;
	}

	/// <summary>First slot without a file, or -1 when all are used.</summary>
	public static int GetFreeSlot()
	{
		for (int i = 0; i < ReplaySlots; i++)
		{
			if (!File.Exists(SlotPath(i)))
				return i;
		}
		return -1;
	}

	public static void Delete(GameSessionData data)
	{
		if (data == null || data.slot < 0)
			return;
		string path = SlotPath(data.slot);
		if (File.Exists(path))
			File.Delete(path);
	}

	/// <summary>
	/// Moves the replay to the given time: every action between the old and the new time starts,
	/// updates or ends (in reverse order, undone, when going back).
	/// </summary>
	public static void Seek(float time)
	{
		GameSession session = GameSession.instance;
		if (session == null || session.actions.Last == null)
			return;
		time = Mathf.Clamp(time, 0f, session.actions.Last.Value.TimeEnd);
		bool forward = time >= session.CurrentTime;
		session.CurrentTime = time;
		if (forward)
		{
			for (LinkedListNode<GameAction> node = session.actions.First; node != null; node = node.Next)
				node.Value.Seek(session, true);
		}
		else
		{
			for (LinkedListNode<GameAction> node = session.actions.Last; node != null; node = node.Previous)
				node.Value.Seek(session, false);
		}
	}

	/// <summary>Loads the replay's scene and plays the replay there from its start.</summary>
	public void ShowFullReplay(GameSessionData data)
	{
		if (data == null)
			return;
		SessionInitializeAction init = data.GetFirstAction<SessionInitializeAction>();
		if (init == null)
		{
			Debug.LogError("replay has no session");
			return;
		}
		replay = data;
		IsFullReplay = true;
		playing = false;
		Application.LoadLevel(init.Scene);
	}

	public void RestartFullReplay()
	{
		ShowFullReplay(replay);
	}

	private void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	private void OnLevelWasLoaded(int level)
	{
		playing = false;
	}

	private void Update()
	{
		if (!IsFullReplay || replay == null)
			return;
		GameSession session = GameSession.instance;
		if (session == null || !session.IsReplay)
			return;
		if (!playing)
		{
			// The session of the loaded scene gets fresh copies of the recorded actions, so
			// playing again starts from untouched actions.
			session.actions = replay.CopyActions();
			session.CurrentTime = 0f;
			session.speed = 1f;
			playing = true;
			Seek(0f);
			return;
		}
		if (session.speed != 0f)
			Seek(session.CurrentTime + Time.deltaTime * session.speed);
	}
}
