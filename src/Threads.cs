/*
 * Runs queued jobs on one background thread. A static constructor finds or creates the single
 * ThreadTasks object and starts the worker. ScheduleTask appends jobs under a lock on the shared
 * list. The worker drains that list in order about every 50 ms. Any exception is logged, and the
 * loop goes on. Clearing run, through Stop or OnDestroy, ends the loop after its current pass.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections.Generic;


public interface IThreadTask
{
	void DoThreadJob();

	string Name { get; set; }
	
}

public abstract class ThreadTasksBase : IThreadTask
{
	public abstract void DoThreadJob();

	public string Name { get; set; }
	
	#region Virtuals
	public virtual void UpdateMethod(){}
	
	#endregion
	
}

public class ThreadTasks : MonoBehaviour
{
	public static ThreadTasks instance;
	
	private Thread workerThread;
	private volatile bool run = false;
	private List<IThreadTask> toDo = new List<IThreadTask>();

	// Use this for initialization
	void Awake () {
		if (instance != null && instance != this)
			GameObject.Destroy(this.gameObject);
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	void OnDestroy()
	{
		run = false;
	}

	void OnApplicationQuit()
	{
		GameObject.Destroy(this.gameObject);
	}

	
	/// <summary>
	/// Runs on first use of the type. Outside play mode no object is created, so Init is not called
	/// and no thread starts.
	/// </summary>
	static ThreadTasks ()
	{
		instance = FindObjectOfType(typeof(ThreadTasks)) as ThreadTasks;
		if (instance == null && Application.isPlaying) {
			var g = new GameObject ();
			g.name = "ThreadTasks";
			instance = g.AddComponent<ThreadTasks> ();
		}
		
		if (instance != null) {								
			instance.Init();		
		}
	}

	public void Init()
	{
		run = true;
		workerThread = new Thread(Run);
		workerThread.Start();
	}

	public void Stop()
	{
		run = false;
	}

	public static void ScheduleTask(IThreadTask task)
	{
		lock (instance.toDo)
		{
			instance.toDo.Add(task);
		}
	}
	
	void Run()
	{
		Debug.Log ("ThreadTasks starts");
		
		while(run)
		{
			try
			{
				// The list stays locked while jobs execute, so ScheduleTask blocks until the whole
				// current batch finishes.
				lock (toDo)
				{
					while (toDo.Count > 0)
					{
						var task = toDo[0];
						// The task is removed before it runs, so a task that throws is not
						// run again and does not hold up the tasks behind it.
						toDo.RemoveAt(0);
						
						lock (task)
						{
							task.DoThreadJob();
						}
					}				
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			
			Thread.Sleep(50);
		}
		Debug.Log ("ThreadTasks ends");		
	}
}
