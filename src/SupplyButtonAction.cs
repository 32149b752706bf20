/*
 * Recorded action for the supply button: it triggers every supply spawn point, then drives their
 * elapsed time over the action's duration. Only the car's session id is serialized; the car object
 * is looked up in the session on first start and cached.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Represents the action while using the supply button
/// </summary>
public class SupplyButtonAction : GameAction
{
	public SupplyButtonAction()
	{
		TypeId = 20;
	}

	internal int CarId;
	internal NetworkRigidbody car;

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		w.Write(CarId);
	}

	public override string WriteDebug()
	{
		string s = base.WriteDebug();
		return s + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		CarId = r.ReadInt32();
	}

	public override GameAction Copy()
	{
		var a = new SupplyButtonAction();
		a.TimeStart = TimeStart;
		a.TimeEnd = TimeEnd;
		a.CarId = CarId;
		return a;
	}

	/// <summary>
	/// Steps once a frame until TimeEnd; Update01 receives t as the fraction of the action's duration.
	/// </summary>
	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);

		while (session.CurrentTime < TimeEnd)
		{
			// E.g. TimeStart 10, TimeEnd 14 and CurrentTime 11 give t = 0.25, which Update01 turns
			// back into 1 second elapsed.
			var t = (session.CurrentTime - TimeStart) / (TimeEnd - TimeStart);
			Update01(session, true, t);
			yield return null;
		}

		End(session, true);
		yield break;
	}

	public override void Start(GameSession session, bool forward)
	{
		if (car == null)
		{
			// If no car matches the id, nothing is spawned and the button is left as it was.
			car = session.cars.Find(x => x.sessionId == CarId);
		}
		if (car == null)
		{
			Debug.LogError("car is null");
			return;
		}

		for (int i = 0; i < SupplySpawnPoint.all.Count; i++)
		{
			// Spawn points receive the direction, so this also runs when the action is reversed.
			SupplySpawnPoint.all[i].Spawn(forward);
		}

		if (forward)
		{
			// Only a forward run records the use time; outside replays it is also persisted to
			// player prefs.
			session.lastSupplyUseTime = NetworkLobby.ServerTime;
			if (session.IsReplay == false)
			PlayerPrefsWrapper.SetString("supply_last_use", session.lastSupplyUseTime.ToString());

			// Hides the button's icon children and disables its collider so it cannot be pressed
			// again.
			utiles.enableChildrenByName(session.supplyButton.transform, false, "icon");
			session.supplyButton.collider.enabled = false;
			GameData.SupplyUsed();
		}
	}

	public override void Update01(GameSession session, bool forward, float t)
	{
		for (int i = 0; i < SupplySpawnPoint.all.Count; i++)
		{
            SupplySpawnPoint.all[i].SetElapsed((TimeEnd - TimeStart) * t);
		}

	}

	public override void End(GameSession session, bool forward)
	{
		for (int i = 0; i < SupplySpawnPoint.all.Count; i++)
		{
			// Leaves every spawn point at the full duration, the same value Update01 reaches at t
			// = 1.
			SupplySpawnPoint.all[i].SetElapsed((TimeEnd - TimeStart));
		}
	}
}
