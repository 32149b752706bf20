/*
 * Toggles the siren of the car whose sessionId matches CarId and mirrors the new state on the
 * session's siren button. Only CarId is serialized after the base fields.
 */
using System;
using System.Collections;
using System.IO;

public class SirenButtonAction : GameAction
{
	internal int CarId;

	internal NetworkRigidbody car;

	public SirenButtonAction()
	{
		TypeId = 16;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		w.Write(CarId);
	}

	public override string WriteDebug()
	{
		string result = base.WriteDebug();
		return result + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		CarId = r.ReadInt32();
	}

	public override GameAction Copy()
	{
		SirenButtonAction sirenButtonAction = new SirenButtonAction();
		sirenButtonAction.TimeStart = TimeStart;
		sirenButtonAction.TimeEnd = TimeEnd;
		sirenButtonAction.CarId = CarId;
		return sirenButtonAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);
		yield break;
	}

	public override void Start(GameSession session, bool forward)
	{
		// The car found by the search is cached in the car field for later calls. If no car
		// matches, Start does nothing.
		if ((UnityEngine.Object)car == (UnityEngine.Object)null)
		{
			car = session.cars.Find((NetworkRigidbody x) => x.sessionId == CarId);
		}
		if (!((UnityEngine.Object)car == (UnityEngine.Object)null))
		{
			if ((bool)car.carControl)
			{
				// Start toggles rather than sets the siren, and it ignores the forward flag.
				// Applying the action twice, including on backward replay, restores the original
				// siren state.
				car.carControl.sirenOn = !car.carControl.sirenOn;
				if ((bool)session.sirenButton)
				{
					if (car.carControl.sirenOn)
					{
						session.sirenButton.InUse();
					}
					else
					{
						session.sirenButton.NotInUse();
					}
				}
			}
		}
	}
}
