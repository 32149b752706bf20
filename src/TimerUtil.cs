/*
 * Lets any thread queue actions to run on Unity's main thread. RunOnGameThread adds each action
 * under a lock on runQueue. Update, on a lazily created persistent object, moves the batch to
 * execQueue and runs it outside the lock, so queued actions run only after Init or Instance has
 * been called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerUtil : MonoBehaviour 
{
	private static TimerUtil instance = null;

	private static readonly List<Action>
		runQueue = new List<Action>();

	private static readonly List<Action> 
		execQueue = new List<Action>();

	public static TimerUtil Instance 
	{
		get 
		{
			Init();

			return instance;
		}
	}

	public static void Init() 
	{
		if (instance == null) 
		{
			GameObject go = new GameObject("TimerUtil");

			DontDestroyOnLoad(go);

			instance = go.AddComponent<TimerUtil>();
		}
	}

	public static void RunOnGameThread(Action action) 
	{
		if (action != null) 
		{
			List<Action>
				queue = runQueue;

			System.Threading.Monitor.Enter((object)queue);
			try 
			{
				runQueue.Add (action);
			} 
			finally
			{
				System.Threading.Monitor.Exit((object)queue);
			}
		}
	}

	void Update() 
	{
		execQueue.Clear();

		List<Action>
			queue = runQueue;

		System.Threading.Monitor.Enter((object)queue);
		try 
		{
			if (runQueue.Count > 0) 
			{
				execQueue.AddRange(runQueue);

				runQueue.Clear();
			}
			else
			{
				return;
			}
		} 
		finally
		{
			System.Threading.Monitor.Exit((object)queue);
		}

		// An exception in one action is logged and does not stop the rest of the batch; actions
		// queued during this loop wait for the next frame.
		foreach (var e in execQueue) 
		{
			if (e != null) 
			{
				try 
				{
					e.Invoke();
				} 
				
				catch(Exception ex) 
				{
					Debug.LogException(ex);
				}
			}
		}
	}
}
