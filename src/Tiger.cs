/*
 * Hosts a swappable TigerTask. Assigning Behaviour sets the task's Owner and starts it, and Update
 * forwards each frame to the current task.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Rigidbody))]
public class Tiger : MonoBehaviour {
	
	private TigerTask behaviour;
	public List<string> Events = new List<string>();
	
	public TigerTask Behaviour{
		get {
			return behaviour;
		}
		set {
			// Assigning the task already held does nothing, so a running task is never restarted.
			if(behaviour != value){
				behaviour = value;
				behaviour.Owner = this;
				behaviour.Start(null);	
			}	
		}
	}
	
	// Use this for initialization
	void Start () {
		Behaviour =  new TigerBehaviour();
	}
	
	// Update is called once per frame
	void Update () {
		behaviour.Update();
	}
}
