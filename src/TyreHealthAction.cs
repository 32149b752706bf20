/*
 * Recorded sample of the local car's four wheel health values, linked to neighbouring samples
 * through Next and Prev. During playback a sample sets the wheels to its values and then blends
 * them toward the next sample's values until that sample starts. The links are neither serialized
 * nor copied; without a Next link, Start and Update01 leave the wheels unchanged.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class TyreHealthAction : GameAction
{
	internal float wfl_health;
	internal float wfr_health;
	internal float wrl_health;
	internal float wrr_health;
	internal TyreHealthAction Next;
	internal TyreHealthAction Prev;

	public TyreHealthAction()
	{
		TypeId = 27;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		// Field order must match Read: front-left, front-right, rear-left, rear-right.
		w.Write(wfl_health);
		w.Write(wfr_health);
		w.Write(wrl_health);
		w.Write(wrr_health);
	}

	public override string WriteDebug()
	{
		string s = base.WriteDebug();
		return s + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		wfl_health = r.ReadSingle();
		wfr_health = r.ReadSingle();
		wrl_health = r.ReadSingle();
		wrr_health = r.ReadSingle();
	}

	public override GameAction Copy()
	{
		var a = new TyreHealthAction();
		a.TimeStart = TimeStart;
		a.TimeEnd = TimeEnd;
		a.wfl_health = wfl_health;
		a.wfr_health = wfr_health;
		a.wrl_health = wrl_health;
		a.wrr_health = wrr_health;
		return a;
	}

	public override int GetMemSize()
	{
		int res = base.GetMemSize();
		res += GameSessionUtil.GetMemSize(wfl_health);
		res += GameSessionUtil.GetMemSize(wfr_health);
		res += GameSessionUtil.GetMemSize(wrl_health);
		res += GameSessionUtil.GetMemSize(wrr_health);
		return res;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		if (session.rigidPlayer == null)
		{
			Debug.LogWarning("rigid is null for main car ");
			yield break;
		}
		// Converts elapsed seconds to a fraction of the recording interval; e.g. an interval of
		// 0.5 s and 0.25 s elapsed give t = 0.5.
		float disRatio = 1f / session.recordTyreHealthInterval;
		Start(session, true);
		if (Next != null)
			while (session.CurrentTime <= Next.TimeStart && session.CurrentTime >= TimeStart)
			{
				var t = (session.CurrentTime - TimeStart) * disRatio;
				Update01(session, true, t);
				yield return null;
			}
		yield return new WaitForFixedUpdate();
	}

	public override void Start(GameSession session, bool forward)
	{
		if (session.rigidPlayer == null)
		{
			Debug.LogError("not uble to find main car ");
			return;
		}
		// A backward start with no earlier sample, or any start with no later one, leaves the
		// wheels unchanged.
		if (!forward && Prev == null)
			return;
		if (Next == null)
			return;

		float disRatio = 1f / session.recordInterval;
		CarControl carControl = session.carControl;
		carControl.WheelFL.health = wfl_health;
		carControl.WheelFR.health = wfr_health;
		carControl.WheelRL.health = wrl_health;
		carControl.WheelRR.health = wrr_health;
	}

	public override void Update01(GameSession session, bool forward, float t)
	{
		if (Next == null)
			return;

		CarControl carControl = session.carControl;
		// Linear blend: health 100 here and 80 in the next sample gives 90 at t = 0.5.
		carControl.WheelFL.health = wfl_health + (Next.wfl_health - wfl_health)*t;
		carControl.WheelFR.health = wfr_health + (Next.wfr_health - wfr_health) * t;
		carControl.WheelRL.health = wrl_health + (Next.wrl_health - wrl_health) * t;
		carControl.WheelRR.health = wrr_health + (Next.wrr_health - wrr_health) * t;
	}

	public override void End(GameSession session, bool forward)
	{
	}
}
