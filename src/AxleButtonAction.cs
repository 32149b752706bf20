using System;
using System.Collections;
using System.IO;

/// <summary>
/// Recorded action that switches the car whose sessionId equals CarId between rear-wheel and
/// four-wheel drive (CarSettings.tractionAxle 0 and 2), showing the matching parts through its
/// AxleSupport.
/// </summary>
public class AxleButtonAction : GameAction
{
	internal int CarId;

	internal NetworkRigidbody car;

	public AxleButtonAction()
	{
		TypeId = 17;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		w.Write(CarId);
	}

	public override string WriteDebug()
	{
		string text = base.WriteDebug();
		text += "    CarId : " + CarId;
		return text + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		CarId = r.ReadInt32();
	}

	public override GameAction Copy()
	{
		AxleButtonAction axleButtonAction = new AxleButtonAction();
		axleButtonAction.TimeStart = TimeStart;
		axleButtonAction.TimeEnd = TimeEnd;
		axleButtonAction.CarId = CarId;
		return axleButtonAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);
		yield break;
	}

	/// <summary>A toggle, so it is applied the same way forward and backward.</summary>
	public override void Start(GameSession session, bool forward)
	{
		if ((UnityEngine.Object)car == (UnityEngine.Object)null)
		{
			car = session.cars.Find((NetworkRigidbody x) => x.sessionId == CarId);
		}
		if ((UnityEngine.Object)car == (UnityEngine.Object)null)
		{
			return;
		}
		AxleSupport axleSupport = car.GetComponent<AxleSupport>();
		if (car.carSettings == null)
		{
			car.carSettings = car.GetComponent<CarSettings>();
		}
		bool fourWheel = car.carSettings != null && car.carSettings.tractionAxle == 2;
		if (car.carSettings != null)
		{
			car.carSettings.tractionAxle = fourWheel ? 0 : 2;
		}
		if (axleSupport != null)
		{
			if (fourWheel)
			{
				axleSupport.OnRearWheel();
			}
			else
			{
				axleSupport.OnFourWheel();
			}
		}
	}
}
