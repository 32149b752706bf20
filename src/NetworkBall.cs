using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The football. Online the owner of its PhotonView (the master) sends its state and the others
/// follow it; every car touch is remembered so a goal can be given to the last car that hit the
/// ball. While a game runs its state is recorded for the replay every 0.2 s.
/// </summary>
public class NetworkBall : Photon.MonoBehaviour
{
	public static List<NetworkBall> all = new List<NetworkBall>();

	/// <summary>The ball of this game.</summary>
	public static NetworkBall MyBall;

	/// <summary>The car that touched a ball last, null after ClearHits.</summary>
	public static NetworkRigidbody lastBallHitted;

	/// <summary>Cars in the order they touched the ball since the last goal.</summary>
	private static List<NetworkRigidbody> hits = new List<NetworkRigidbody>();

	/// <summary>Speed shown over the ball in replays.</summary>
	public UILabel speedLabel;

	public float recordInterval = 0.2f;

	private float recordElapsed;

	private GameSession session;

	void Awake()
	{
		all.Add(this);
		session = GameSession.instance;
		if (session != null)
		{
			session.myBall = this;
			session.allBalls.Add(this);
		}
	}

	void OnDestroy()
	{
		all.Remove(this);
		if (MyBall == this)
		{
			MyBall = null;
		}
		if (session != null)
		{
			session.allBalls.Remove(this);
		}
	}

	public static void ClearHits()
	{
		hits.Clear();
		lastBallHitted = null;
	}

	public void ShowLabel(int speed)
	{
		if (speedLabel != null)
		{
			speedLabel.text = speed + " km/h";
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		NetworkRigidbody car = utiles.GetComponetInParent<NetworkRigidbody>(collision.transform);
		if (car == null)
		{
			return;
		}
		lastBallHitted = car;
		hits.Add(car);
	}

	void Update()
	{
		if (session == null)
		{
			session = GameSession.instance;
		}
		if (session == null || session.IsReplay)
		{
			return;
		}
		recordElapsed += Time.deltaTime;
		if (recordElapsed >= recordInterval)
		{
			recordElapsed = 0f;
			session.recordBallState(this);
		}
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		Vector3 pos = transform.position;
		Vector3 vel = rigidbody.velocity;
		Vector3 ang = rigidbody.angularVelocity;
		int rot = DataCompressor.Compress(transform.rotation);
		stream.Serialize(ref pos);
		stream.Serialize(ref vel);
		stream.Serialize(ref rot);
		stream.Serialize(ref ang);
		if (stream.isReading)
		{
			transform.position = pos;
			transform.rotation = DataCompressor.DecompressQuaternion(rot);
			rigidbody.velocity = vel;
			rigidbody.angularVelocity = ang;
		}
	}
}
