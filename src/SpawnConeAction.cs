/*
 * Recorded game action that moves the session's next cone to a stored position and direction, and
 * undoes that move when played backward. Its serialized data is just the position and the
 * direction vector, written and read in that order. Played forward, it saves the cone's current
 * pose, increments the session's spawn counter and then places the cone immediately for the "time"
 * logic type or through a coroutine for "multiplayer". Played backward, it restores the saved
 * pose, or hides the cone once the counter reaches zero.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Represents the action that spawns the next cone
/// </summary>
public class SpawnConeAction : GameAction
{
	public SpawnConeAction()
	{
		TypeId = 3;
	}
	internal Vector3 Pos;
	/// <summary>
	/// Used as the cone's facing direction through LookRotation, not as its up vector.
	/// </summary>
	internal Vector3 Up;

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		GameSessionUtil.Write(w, Pos);
		GameSessionUtil.Write(w, Up);
	}

	public override string WriteDebug()
	{
		string s = base.WriteDebug();
		return s + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		// Must read in the same order Write stores them: position, then direction.
		Pos = GameSessionUtil.ReadVector(r);
		Up = GameSessionUtil.ReadVector(r);
	}

	public override GameAction Copy()
	{
		// The saved pre-spawn pose is not copied, so a copy can only undo after it has itself been
		// started forward.
		var a = new SpawnConeAction();
		a.TimeStart = TimeStart;
		a.TimeEnd = TimeEnd;
		a.Pos = Pos;
		a.Up = Up;
		return a;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		// Finishes in one step; the multiplayer placement continues in its own coroutine started
		// on the session.
		Start(session, true);
		yield break;
	}

	/// <summary>
	/// Pose the cone had before this action moved it; restored when the action is reversed.
	/// </summary>
	private Vector3 oldConePos;
	private Quaternion oldConeRotation;

	private IEnumerator spawnMulti(GameSession session, Vector3 position, Vector3 direction)
	{
		// Outside free mode, a running football match never gets a cone.
		if (session.isFreeMode == false && FootballGameController.Instance != null)
		{
			Debug.LogError("=================== No cone in soccer mode");
		}else
		{
			session.nextCone.transform.position = position;
			session.nextCone.transform.rotation = Quaternion.LookRotation(direction);
			session.nextConePickable.visible = true;
			if (!String.IsNullOrEmpty(session.effectToShow))
				session.ShowEffect(session.effectToShow);

			// Polls once a second until the local car exists, unless this client is only watching.
			while (session.PlayerCar == null && !session.isWatcher)
				yield return new WaitForSeconds(1f);
			yield return new WaitForSeconds(0.1f);

			if (session.camLookAt == null)
			{
				Debug.LogError("camLookAt is null");
			}
			else if (session.PlayerCar != null)
			{
				session.camLookAt.pos = session.PlayerCar.transform;
				if (session.nextCone == null)
					Debug.LogError("nextConeIs null");
				else
					session.camLookAt.SetTarget(session.nextCone.transform);
			}
			else if (session.isWatcher)
			{
				if (session.nextCone == null)
					Debug.LogError("nextConeIs null");
				else
					session.camLookAt.SetTarget(session.nextCone.transform);
			}

			// Points every laser at the new cone.
			if(session.nextCone != null && session.allLasers != null)
			{
				foreach (var laser in session.allLasers)
				{
					laser.target = session.nextCone.transform;
				}
			}

			while (session.PlayerCar == null && !session.isWatcher)
				yield return new WaitForSeconds(1f);
			yield return new WaitForSeconds(0.1f);

			if (!session.isProMode)
				session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);
			
			GameData.ConeSpawnedAt(position);
		}
	}

	public override void Start(GameSession session, bool forward)
	{
		if(session.nextCone == null)
		{
			Debug.LogError("cone is null ");
			return;
		}
		if (forward)
		{
			#region code
			if (session.nextCone == null)
			{
				session.createCone();
			}
			// Captured before any move so that reversing can put the cone back.
			oldConePos = session.nextCone.transform.position;
			oldConeRotation = session.nextCone.transform.rotation;
			session.coneSpawned ++;
			#endregion code
		}
		else
		{
			#region code
			session.coneSpawned --;
			// While the counter stays above zero an earlier cone is active and its pose comes
			// back; e.g. 2 becomes 1 and the pose is restored, 1 becomes 0 and the cone is hidden.
			if(session.coneSpawned > 0)
			{
				session.nextCone.transform.position = oldConePos;
				session.nextCone.transform.rotation = oldConeRotation;
				//inform session to show effect
				if (!String.IsNullOrEmpty(session.effectToShow))
					session.ShowEffect(session.effectToShow);
			}
			else
			{
				session.nextConePickable.visible = false;
			}
			return;
			#endregion code
		}
		if (session.gameLogicType == "time")
		{
			session.interiorCam.SendMessage("SwitchToPathLook2", SendMessageOptions.DontRequireReceiver);
			
			session.nextConePickable.visible = true;
			session.nextCone.transform.position = Pos;
			session.nextCone.transform.rotation = Quaternion.LookRotation(Up);
			
			#region code
			// Points the car's cone direction indicator at the new cone, when the car has one.
			var script = session.rigidPlayer.GetComponent<CarInterior>();
			if(script && script.coneDir)
			{
				script.coneDir.target = session.nextCone.transform;
			}

			session.camLookAt.pos = session.PlayerCar.transform;
			session.UpdateLookAtTarget();
			if(session.isDriftWar)
			{
				// Refreshes the rank label one second later through Invoke.
				session.Invoke("updateRankLabel", 1 );
			}

			if (session.nextCone != null && session.laserLookAtTarget != null)
			{
				foreach(var laserLook in session.laserLookAtTarget)
				{
					if (laserLook != null)
						laserLook.target = session.nextCone.transform;
				}
			}
			#endregion code

			GameData.ConeSpawnedAt(Pos);
			
			if (!String.IsNullOrEmpty(session.effectToShow))
				session.ShowEffect(session.effectToShow);
		}
		else if (session.gameLogicType == "multiplayer")
			session.StartCoroutine(spawnMulti(session, Pos, Up));
		else
			Debug.LogError("Can not spawn cone for mode " + session.gameLogicType);
	}
}
