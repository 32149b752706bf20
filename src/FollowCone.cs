using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives an AI car of the time trial straight for the current cone, and ranks the AI cars and the
/// player by cones collected.
/// </summary>
public class FollowCone : MonoBehaviour
{
	/// <summary>A row of the time-trial ranking.</summary>
	public class AIPlayerInfo
	{
		public string name;

		public int score;
	}

	public static List<FollowCone> all = new List<FollowCone>();

	private static Transform cone;

	/// <summary>Steering is full at this angle (degrees) to the cone.</summary>
	public float fullSteerAngle = 45f;

	/// <summary>Throttle used in sharp turns, to keep the car from sliding past the cone.</summary>
	public float turnThrottle = 0.5f;

	private CarControl carControl;

	private NetworkRigidbody rigid;

	void Awake()
	{
		all.Add(this);
		carControl = GetComponent<CarControl>();
		rigid = GetComponent<NetworkRigidbody>();
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>Sends every AI car to the new cone.</summary>
	public static void NewCone(GameObject newCone)
	{
		cone = newCone != null ? newCone.transform : null;
	}

	/// <summary>
	/// The player and every AI car with their cone counts, lowest first, so the last entry is the
	/// leader.
	/// </summary>
	public static AIPlayerInfo[] GetRanking(string playerName, int playerScore)
	{
		List<AIPlayerInfo> list = new List<AIPlayerInfo>();
		AIPlayerInfo player = new AIPlayerInfo();
		player.name = playerName;
		player.score = playerScore;
		list.Add(player);
		foreach (FollowCone ai in all)
		{
			AIPlayerInfo info = new AIPlayerInfo();
			info.name = ai.name;
			info.score = ai.rigid != null ? ai.rigid.ConeCollected : 0;
			list.Add(info);
		}
		// OrderBy keeps equal counts in list order, so the player ranks below AI cars on a tie.
		return list.OrderBy(x => x.score).ToArray();
	}

	void FixedUpdate()
	{
		GameSession session = GameSession.instance;
		if (carControl == null || cone == null || session == null || session.IsReplay || !session.gameStarted || session.isGameOver)
		{
			return;
		}
		Vector3 local = transform.InverseTransformPoint(cone.position);
		float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		carControl.steerInput = Mathf.Clamp(angle / fullSteerAngle, -1f, 1f);
		carControl.gearInput = 1;
		carControl.motorInput = Mathf.Abs(angle) > fullSteerAngle ? turnThrottle : 1f;
		carControl.brakeInput = 0f;
		carControl.handbrakeInput = 0f;
	}
}
