/*
 * Fires a car's smoke effect and drives the smoke gauge. Start spends one smoke charge and fills
 * the smoke tank. Apply then feeds Update01 a progress value each frame until the drain-and-refill
 * cycle finishes. End enables or disables the button depending on the charges left. Write and Read
 * handle CarId and an optional list of colors, each packed into one int.
 */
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
		int colorCount = 0;
		if (Colors != null && Colors.Length > 0)
		{
			colorCount = Colors.Length;
		}
		w.Write(colorCount);
		for (int i = 0; i < colorCount; i++)
		{
			Color color = Colors[i];
			// Green uses the S variants of compress and decompress, unlike the other channels, so
			// Read must mirror this choice for each channel.
			byte red = DataCompressor.Compress(color.r);
			byte green = DataCompressor.CompressS(color.g);
			byte blue = DataCompressor.Compress(color.b);
			byte alpha = DataCompressor.Compress(color.a);
			int packedColor = DataCompressor.MakeInt(red, green, blue, alpha);
			w.Write(packedColor);
		}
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
		int colorCount = r.ReadInt32();
		System.Collections.Generic.List<Color> colorList = null;
		// When the count is 0, Colors keeps its current value instead of being set to an empty
		// array.
		if (colorCount > 0)
		{
			colorList = new System.Collections.Generic.List<Color>();
		}
		for (int i = 0; i < colorCount; i++)
		{
			int packedColor = r.ReadInt32();
			byte red = 0;
			byte green = 0;
			byte blue = 0;
			byte alpha = 0;
			DataCompressor.DecodeFromInt(packedColor, out red, out green, out blue, out alpha);
			Color color = default(Color);
			color.r = DataCompressor.DecompressFloat(red);
			color.g = DataCompressor.DecompressSFloat(green);
			color.b = DataCompressor.DecompressFloat(blue);
			color.a = DataCompressor.DecompressFloat(alpha);
			colorList.Add(color);
		}
		if (colorList != null)
		{
			Colors = colorList.ToArray();
		}
	}

	public override GameAction Copy()
	{
		SmokeButtonAction smokeButtonAction = new SmokeButtonAction();
		smokeButtonAction.TimeStart = TimeStart;
		smokeButtonAction.TimeEnd = TimeEnd;
		return smokeButtonAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		float drainRate = 1f;
		float refillRate = 1f;
		float smokeDuration = session.smokeTankMax / drainRate;
		float refillDuration = session.smokeTankMax / refillRate;
		Start(session, true);
		while (!session.isGameOver && !session.smokeIsDone)
		{
			// t runs from 0 at TimeStart to 1 after the drain and refill durations together. With
			// smokeTankMax 10 and both rates at 1, that is 20 seconds.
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
		int remainingSmoke = session.availableSmoke - session.consumedSmoke;
		session.consumedSmoke++;
		GameData.SmokeUsed();
		// Remaining charges are shown clamped to 0; for example, 2 available and 3 consumed shows
		// 0.
		remainingSmoke = session.availableSmoke - session.consumedSmoke;
		if (remainingSmoke < 0)
		{
			remainingSmoke = 0;
		}
		session.smokeButton.SetLabel(remainingSmoke.ToString());
		session.carSmoke.ApplySmoke((!forward) ? 0f : session.smokeTankMax);
		session.smokeButton.InUse();
	}

	public override void Update01(GameSession session, bool forward, float t)
	{
		float drainRate = 1f;
		float refillRate = 1f;
		float smokeDuration = session.smokeTankMax / drainRate;
		float refillDuration = session.smokeTankMax / refillRate;
		float gauge = 0f;
		// With equal drain and refill rates, drainShare is 0.5. At t=0.25 the gauge is 0.5 and
		// falling, at t=0.75 it is 0.5 and rising, and past t=1 the cycle is marked done.
		float drainShare = smokeDuration / (smokeDuration + refillDuration);
		if (t <= drainShare)
		{
			gauge = 1f - t / drainShare;
		}
		else if (t <= 1f)
		{
			// The button leaves its in-use state only at the first frame past the switch from
			// draining to refilling.
			if (session.smokeInUse)
			{
				session.smokeButton.NotInUse();
				session.smokeInUse = false;
			}
			gauge = (t - drainShare) / (1f - drainShare);
		}
		else
		{
			session.smokeIsDone = true;
			gauge = 1f;
		}
		float gaugePercent = gauge * 100f;
		session.ppGuiSmoke.progress = Mathf.RoundToInt(gaugePercent);
	}

	public override void End(GameSession session, bool forward)
	{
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
