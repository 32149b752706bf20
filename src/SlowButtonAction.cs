/*
 * Turns slow motion on, then runs a per-frame loop. The loop drains a 5-second budget while slow
 * motion is active and refills it while it is off, updating the slow-motion gauge each frame. The
 * coroutine ends once the budget is full again while slow motion is off, or when the game is over.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class SlowButtonAction : GameAction
{
	public SlowButtonAction()
	{
		TypeId = 11;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
	}

	public override string WriteDebug()
	{
		string result = base.WriteDebug();
		return result + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
	}

	public override GameAction Copy()
	{
		SlowButtonAction slowButtonAction = new SlowButtonAction();
		slowButtonAction.TimeStart = TimeStart;
		slowButtonAction.TimeEnd = TimeEnd;
		return slowButtonAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		session.toggleSlowMo();
		float slowTimeLeft = 5f;
		float slowTimeMax = 5f;
		// Elapsed time comes from Time.realtimeSinceStartup, which counts at normal speed
		// regardless of Time.timeScale.
		float lastTime = Time.realtimeSinceStartup;
		bool recharged = false;
		while (!session.isGameOver && !recharged)
		{
			if (session.isSlowMo)
			{
				float now = Time.realtimeSinceStartup;
				session.slowElapsedTime += now - lastTime;
				if (session.slowElapsedTime > 0f)
				{
					if (slowTimeLeft > 0f)
					{
						slowTimeLeft -= session.slowElapsedTime;
						session.slowmoButton.InUse();
					}
					else
					{
						// Once the budget is used up, slow motion is switched off automatically.
						slowTimeLeft = 0f;
						session.toggleSlowMo();
					}
					session.slowElapsedTime = 0f;
				}
				lastTime = now;
			}
			else
			{
				float now = Time.realtimeSinceStartup;
				session.slowElapsedTime += now - lastTime;
				if (session.slowElapsedTime > 0f)
				{
					if (slowTimeLeft < slowTimeMax)
					{
						slowTimeLeft += session.slowElapsedTime;
						session.slowmoButton.NotInUse();
					}
					else
					{
						slowTimeLeft = slowTimeMax;
						session.slowmoButton.MakeEnabled();
						recharged = true;
					}
					session.slowElapsedTime = 0f;
				}
				lastTime = now;
			}
			// The gauge shows the share of the budget left; for example, 2.5 of 5 seconds gives
			// 50.
			float progress = slowTimeLeft / slowTimeMax * 100f;
			session.ppGuiSlow.progress = Mathf.RoundToInt(progress);
			yield return null;
		}
	}
}
