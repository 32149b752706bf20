/*
 * Recorded action that toggles a car's visibility, finding the car by its serialized session id.
 * Because Start flips the current state whichever way it is played, running it a second time
 * undoes it.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Represents the action while using the vanish button
/// </summary>
public class VanishButtonAction : GameAction
{
	public VanishButtonAction()
	{
		TypeId = 15;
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
		var a = new VanishButtonAction();
		a.TimeStart = TimeStart;
		a.TimeEnd = TimeEnd;
		a.CarId = CarId;
		return a;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);
		yield break;
	}

	public override void Start(GameSession session, bool forward)
	{
		if (car == null)
		{
			// Cached after the first lookup; an unknown id makes the action do nothing.
			car = session.cars.Find(x => x.sessionId == CarId);
		}
		if (car == null) return;

		if (car.carControl != null)
		{
			car.carControl.visible = !car.carControl.visible;

			// The on-screen vanish button reflects the new state only for the local player's car.
			if (car == session.rigidPlayer && session.vanishButton != null)
			{
				if (car.carControl.visible)
					session.vanishButton.InUse();
				else
					session.vanishButton.NotInUse();
			}
		}
	}
}
