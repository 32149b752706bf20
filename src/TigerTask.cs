/*
 * Base for tiger tasks: Start copies the caller's Owner, records the caller as Parent and joins
 * its SubTasks, and Update passes each frame down to every subtask. WaitDone polls Done once per
 * frame on a coroutine run by Owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TigerTask
{
	public Tiger        Owner;
	public TigerTask    Parent;
	public List<TigerTask> SubTasks = new List<TigerTask>();

	public float        Progress;		// Progress of the task
	public bool         Done;		    // Task is done

	public Coroutine WaitDone()
	{
		return Owner.StartCoroutine(waitDone());
	}

	public virtual void Start(TigerTask caller)
	{
		Owner = caller.Owner;
		Parent = caller;
		Parent.SubTasks.Add(this);
	}

	public virtual void Update()
	{
		for (var i = 0; i < SubTasks.Count; ++i)
		{
			SubTasks[i].Update();
		}
	}

	public virtual void End()
	{
	}

	public virtual void Cancel()
	{
	}

	public virtual void Pause()
	{
	}

	public virtual void Resume()
	{
	}

	private IEnumerator waitDone()
	{
		while (!Done)
		{
			yield return null;
		}
	}
}
