/*
 * A recorded action that overwrites the session's game clock with a stored value and refreshes the
 * time-left label. The value is written after the base action fields, so Read and Write must keep
 * the same order.
 */
using System;
using System.Collections;
using System.IO;

public class SetTimeAction : GameAction
{
	internal float GameTime;

	internal float oldGameTime;

	public SetTimeAction()
	{
		TypeId = 12;
	}

	public override void Write(BinaryWriter w)
	{
		base.Write(w);
		w.Write(GameTime);
	}

	public override string WriteDebug()
	{
		string result = base.WriteDebug();
		result = result + "    TimeLeft : " + GameTime;
		return result + Environment.NewLine;
	}

	public override void Read(BinaryReader r, float version)
	{
		base.Read(r, version);
		GameTime = r.ReadSingle();
	}

	public override GameAction Copy()
	{
		SetTimeAction setTimeAction = new SetTimeAction();
		setTimeAction.TimeStart = TimeStart;
		setTimeAction.TimeEnd = TimeEnd;
		setTimeAction.GameTime = GameTime;
		return setTimeAction;
	}

	public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
	{
		Start(session, true);
		yield break;
	}

	public override void Start(GameSession session, bool forward)
	{
		oldGameTime = session.gameTime;
		session.gameTime = GameTime;
		// Negative times are displayed as zero. For example, GameTime -1.5 shows toTimeString(0),
		// while session.gameTime still keeps -1.5.
		session.timeLeftLabel.text = ((!(GameTime < 0f)) ? GameSessionUtil.toTimeString(GameTime) : GameSessionUtil.toTimeString(0f));
	}
}
