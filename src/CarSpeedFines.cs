using UnityEngine;
using System.Collections.Generic;

public class CarSpeedFines : MonoBehaviour {

	[HideInInspector]
	public float lastFineTime;
	
	public struct SpeedFine
	{
		public float speed;
	}
	
	public List<SpeedFine> fines;
	// Use this for initialization
	void Start () {
		// The list exists only once Start has run. Before that, fines is null.
		fines = new List<SpeedFine>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
