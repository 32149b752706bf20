/*
 * Compares the client's clock with the server by periodically posting two time requests over the
 * InboxManager socket, and halts play whenever speedHackDetected is true. Update posts
 * IMGetServerTime once at least 30 s of real time have passed since lastPostedMesg1Time, and
 * IMGetServerTime2 after 60 s. Both posts require the inbox to be alive and its welcome to have
 * been received. Each wait flag blocks further posts of its request until it is cleared. Instance
 * plus DontDestroyOnLoad keeps this object reachable across scene loads.
 */
using UnityEngine;
using LitJson;


public class SpeedHackChecker : MonoBehaviour {

	public static SpeedHackChecker Instance;
	/// <summary>
	/// Starting at -60 makes the first deltas 60 when realtimeSinceStartup is 0, so both thresholds
	/// are met as soon as the inbox is ready.
	/// </summary>
	internal static float lastPostedMesg1Time = -60;
	internal static float lastPostedMesg2Time = -60;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	
	}

	public bool waitServerReply = false;
	public bool waitServerReply2 = false;
	// Update is called once per frame
	void Update () {

		if(speedHackDetected)
		{
			// Scaled time stops and the network connection is dropped on every frame the flag is
			// set, and the early return prevents any further posts.
			Time.timeScale = 0;
			if(PhotonNetwork.connected)
			{
				PhotonNetwork.Disconnect();
			}
			return;
		}

		if(!waitServerReply)
		{
			float delta = Time.realtimeSinceStartup - lastPostedMesg1Time;
			if(delta >= 30f && InboxManager.instance!=null && InboxManager.instance.IsAlive && InboxManager.WelcomeReceived)
			{
				// Sends the millisecond tick count and the local time as an OLE Automation date
				// double.
				var data = new IMGetServerTime(){clientTick=System.Environment.TickCount, clientTime = System.DateTime.Now.ToOADate()};
				// The message is the type name, a colon, then the JSON, as in
				// IMGetServerTime:{"clientTick":123,"clientTime":45000.5}.
				InboxManager.instance.PostToSocket ("IMGetServerTime:"+JsonMapper.ToJson(data), false);
				waitServerReply = true;
				print("=========== Posting IMGetServerTime diff "+delta);
			}
		}

		if(!waitServerReply2)
		{
			float delta2 = Time.realtimeSinceStartup - lastPostedMesg2Time;
			if(delta2 >= 60f && InboxManager.instance!=null && InboxManager.instance.IsAlive && InboxManager.WelcomeReceived )
			{
				var data = new IMGetServerTime2(){clientTick=System.Environment.TickCount, clientTime = System.DateTime.Now.ToOADate()};
				InboxManager.instance.PostToSocket ("IMGetServerTime2:"+JsonMapper.ToJson(data), false);
				waitServerReply2 = true;
				print("=========== Posting IMGetServerTime2 diff "+delta2);
			}
		}
	}

	public static bool speedHackDetected;

	public class IMGetServerTime{
		public int clientTick;
		public double clientTime;
	}

	public class IMGetServerTime2{
		public int clientTick;
		public double clientTime;
	}

	public class IMGetServerTimeReply{
		public string serverTime;
		public bool speedHacker;
		public string message;
	}

	public class IMGetServerTimeReply2{
		public string serverTime;
		public bool speedHacker;
		public string message;
	}
}
