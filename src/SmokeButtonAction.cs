using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SmokeButtonAction : GameAction
{
	internal int CarId;

	internal Color[] Colors;

	public SmokeButtonAction()
	{
		TypeId = 9;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		w.Write(CarId);
		// The count is written as 0 for both null and empty color arrays, so Read leaves Colors
		// unchanged in either case.
		int num = 0;
		if (Colors != null && Colors.Length > 0)
		{
			num = Colors.Length;
		}
		w.Write(num);
		for (int i = 0; i < num; i++)
		{
			Color val = Colors[i];
			byte r = DataCompressor.Compress(val.r);
			// Green uses the S variant of the compressor; Read must use the matching
			// DecompressSFloat.
			byte g = DataCompressor.CompressS(val.g);
			byte b = DataCompressor.Compress(val.b);
			byte a = DataCompressor.Compress(val.a);
			int value = DataCompressor.MakeInt(r, g, b, a);
			w.Write(value);
		}
	}

	public override string WriteDebug()
	{
		string text = base.WriteDebug();
		return text + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		CarId = r.ReadInt32();
		int num = r.ReadInt32();
		System.Collections.Generic.List<Color> list = null;
		if (num > 0)
		{
			list = new System.Collections.Generic.List<Color>();
		}
		for (int i = 0; i < num; i++)
		{
			int value = r.ReadInt32();
			byte r2 = 0;
			byte g = 0;
			byte b = 0;
			byte b2 = 0;
			DataCompressor.DecodeFromInt(value, out r2, out g, out b, out b2);
			Color color = default(Color);
			color.r = DataCompressor.DecompressFloat(r2);
			color.g = DataCompressor.DecompressSFloat(g);
			color.b = DataCompressor.DecompressFloat(b);
			color.a = DataCompressor.DecompressFloat(b2);
			list.Add(color);
		}
		if (list != null)
		{
			Colors = list.ToArray();
		}
	}

	/// <summary>
	/// Copy does not carry over CarId or Colors.
	/// </summary>
	public override GameAction Copy()
	{
		SmokeButtonAction smokeButtonAction = new SmokeButtonAction();
		smokeButtonAction.TimeStart = TimeStart;
		smokeButtonAction.TimeEnd = TimeEnd;
		return smokeButtonAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		// Tank drain and refill rates are both 1, so each phase lasts smokeTankMax seconds.
		float num = 1f;
		float num2 = 1f;
		float smokeDuration = session.smokeTankMax / num;
		float refillDuration = session.smokeTankMax / num2;
		Start(session, true);
		while (!session.isGameOver && !session.smokeIsDone)
		{
			// t runs from 0 to 1 over the full drain-plus-refill cycle.
			float t = (session.CurrentTime - TimeStart) / (smokeDuration + refillDuration);
			Update01(session, true, t);
			yield return null;
		}
		End(session, true);
	}

	public override void Start(GameSession session, bool forward)
	{
		session.smokeIsDone = !forward;
		session.smokeInUse = forward;
		// Shows the remaining smoke count after this use, never below zero.
		int num = session.availableSmoke - session.consumedSmoke;
		session.consumedSmoke++;
		GameData.SmokeUsed();
		num = session.availableSmoke - session.consumedSmoke;
		if (num < 0)
		{
			num = 0;
		}
		session.smokeButton.SetLabel(num.ToString());
		session.carSmoke.ApplySmoke((!forward) ? 0f : session.smokeTankMax);
		session.smokeButton.InUse();
	}

	public override void Update01(GameSession session, bool forward, float t)
	{
		float num = 1f;
		float num2 = 1f;
		float num3 = session.smokeTankMax / num;
		float num4 = session.smokeTankMax / num2;
		float num5 = 0f;
		// The split point is 0.5 with equal rates: t=0.25 gives a gauge of 50% while draining, and
		// t=0.75 gives 50% while refilling.
		float num6 = num3 / (num3 + num4);
		if (t <= num6)
		{
			num5 = 1f - t / num6;
		}
		else if (t <= 1f)
		{
			if (session.smokeInUse)
			{
				session.smokeButton.NotInUse();
				session.smokeInUse = false;
			}
			num5 = (t - num6) / (1f - num6);
		}
		else
		{
			// Once t passes 1, the smoke is marked done, which ends the loop in Apply.
			session.smokeIsDone = true;
			num5 = 1f;
		}
		float num7 = num5 * 100f;
		session.ppGuiSmoke.progress = Mathf.RoundToInt(num7);
	}

	public override void End(GameSession session, bool forward)
	{
		// The button is enabled only while unused smoke remains.
		if (session.availableSmoke - session.consumedSmoke > 0)
		{
			session.smokeButton.MakeEnabled();
		}
		else
		{
			session.smokeButton.MakeDisabled();
		}
		session.smokeIsDone = true;
	}
}
