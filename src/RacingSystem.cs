/*
 * Runs one race for the player's car against every other AI-driven car in the scene. Start
 * disables all CarControl components, and Update enables them after a three-second countdown and
 * plays the race audio. Each physics step then reads the player's progress and lap from mainCarAi,
 * ranks it against the opponents, converts velocity to km/h and counts wrong-way fines. When the
 * player reaches requiredLapNumber, it freezes the final figures, computes a score and messages
 * the racingHUD child. Opponents are stopped one by one as they reach the lap count, and OnGUI
 * draws the countdown and a debug readout.
 */
using UnityEngine;
using System.Collections.Generic;


public class RacingSystem : MonoBehaviour {
	/// <summary>
	/// The player's car; Start reads components from it without a null check, so it must be set in
	/// the inspector or through CarObject beforehand.
	/// </summary>
	public GameObject carObject;
	CarControl carControl;
	[System.NonSerialized]
	public List<GameObject> aiCars;
	bool raceStarted=false;
	bool raceFinished=false;
	/// <summary>
	/// Seconds since the first Update: the race starts past 3 s and tracking begins past 4 s.
	/// </summary>
	float elapsed = 0;
	public AudioClip racingAudio;
	public string[] materialsName;
	public bool debug=false;
	public GUIStyle MessageStyle;
	private OutOfRoadChecking checker;
	public bool isOutOfRoad=false;
	public int outOfRoadFinesNumber=0;
	float totalOutOfRoadTime=0;
	public bool isInWrongWay=false;
	public float wrongWayTime=0;
	public int wrongWayFinesNumber=0;
	/// <summary>
	/// Progress from the previous physics step, compared with the current one to detect backward
	/// driving.
	/// </summary>
	float oldTrackPercentage=0;
	[HideInInspector]
	public float trackPercentage=0;
	[HideInInspector]
	public float carSpeed=0;
	[HideInInspector]
	public int lapNumber=0;
	public int requiredLapNumber=2;
	[HideInInspector]
	public int order=0;
	/// <summary>
	/// Rebinds the player car, repeating the lookups of Awake and Start; the new car's CarControl
	/// is left disabled.
	/// </summary>
	public GameObject CarObject{
		set{
			carObject=value;
			
			p=new ProRacingAI.InputParameters();
			
			AI4EdyVehiclePhysics phy=carObject.GetComponent<AI4EdyVehiclePhysics>();
			if(phy)mainCarAi=phy.GetAI();
			
			
			carControl=carObject.GetComponent<CarControl>();
			if(carControl==null)
				Debug.Log("Car Control is null");
			else
				carControl.enabled=false;
			checker=carObject.GetComponent<OutOfRoadChecking>();
		}
	}
	void Awake(){
		aiCars=new List<GameObject>();
		aiCars.Clear();
		
		p=new ProRacingAI.InputParameters();
		
		if(carObject!=null)
		{
			AI4EdyVehiclePhysics phy=carObject.GetComponent<AI4EdyVehiclePhysics>();
			if(phy)mainCarAi=phy.GetAI();
		}
	}
	// Use this for initialization
	void Start () {
		carControl=carObject.GetComponent<CarControl>();
		materialsName=new string[4];
		if(carControl==null)
			Debug.Log("Car Control is null");
		else
			carControl.enabled=false;
		
		// The AI opponents are the scene's other AI-driven cars.
		foreach(AI4EdyVehiclePhysics phy in FindObjectsOfType<AI4EdyVehiclePhysics>()){
			// The player's own car is excluded, so aiCars holds only opponents.
			if(phy.gameObject!=carObject)aiCars.Add(phy.gameObject);
		}
		// GetComponent is used unchecked here, so every opponent needs a CarControl.
		foreach(GameObject ai in aiCars){
			CarControl c=ai.GetComponent<CarControl>();
			c.enabled=false;
		}
		orderList=new List<float>();
		raceFinished=false;
		checker=carObject.GetComponent<OutOfRoadChecking>();
	}
	
	// Update is called once per frame
	void Update () {
		
		elapsed+=Time.deltaTime;
		if(!raceStarted && elapsed>3){
			raceStarted=true;
			if(carControl)carControl.enabled=true;
			foreach(GameObject ai in aiCars){
				CarControl c=ai.GetComponent<CarControl>();
				c.enabled=true;
			}
			if(audio!=null){
				audio.clip=racingAudio;
				audio.Play();
			}
		}
		// Tracking begins one second after the start, so raceTime, and with it finalTime, excludes
		// the countdown and that first second.
		if(elapsed<4)return;
		
		if(checker!=null){
			isOutOfRoad=checker.isOutOfRoad;
		}
		if(isOutOfRoad){
			totalOutOfRoadTime +=Time.deltaTime;
		}
		raceTime +=Time.deltaTime;
	}
	
	/// <summary>
	/// Message handler: each call adds one out-of-road fine, worth 10 points in the score.
	/// </summary>
	void OnCarOutTheRoad(){
		outOfRoadFinesNumber ++;
	}
	
	void FixedUpdate(){
		
		// Runs even after the player finishes, so opponents keep stopping as they reach the lap
		// count.
		foreach(GameObject ai in aiCars){
			AI4EdyVehiclePhysics phy=ai.GetComponent<AI4EdyVehiclePhysics>();
			if(phy!=null){
				ProRacingAI info=phy.GetAI();
				if(info.lapNumber>=requiredLapNumber){
					AI4EdyVehiclePhysics p=ai.GetComponent<AI4EdyVehiclePhysics>();
					p.enabled=false;
				}
			}
		}
		if(raceFinished)
			return;
		
		
		trackPercentage=mainCarAi.trackPercentage;
		lapNumber=mainCarAi.lapNumber;
		// Ranking key is progress plus lap. For example, player 1.4 and opponents 1.7 and 0.9 sort
		// to [0.9, 1.4, 1.7]; the player is at index 1, so order = 3 - 1 = 2.
		orderList.Clear();
		for(int i=0;i<aiCars.Count;i++){
			AI4EdyVehiclePhysics carInfo=aiCars[i].GetComponent<AI4EdyVehiclePhysics>();
			ProRacingAI ai=carInfo.GetAI();
			orderList.Add(ai.trackPercentage+ai.lapNumber);
		}
		orderList.Add(trackPercentage+lapNumber);
		orderList.Sort();
		for(int i=0;i<orderList.Count;i++){
			if(orderList[i]==trackPercentage+lapNumber){
				order=orderList.Count-i;
				break;
			}
		}
		Vector3 velocity = carObject.rigidbody.velocity;
		Vector3 _forward = carObject.transform.forward;
		Vector3 _right = carObject.transform.right;
		// Velocity is projected on the car's forward and right axes, dropping the vertical part;
		// for example, 10 units/s times 3.6 gives 36, km/h when units are metres.
		Vector2 vListVelocity = new Vector2 (Vector3.Dot(velocity,_forward), Vector3.Dot(velocity,_right));
		float tmpvel = vListVelocity.magnitude;
		carSpeed=tmpvel*3.6f;
		
		// wrongWayTime counts physics steps, not seconds; it resets on any forward step and holds
		// when progress is unchanged.
		if(trackPercentage>oldTrackPercentage){
			wrongWayTime = 0;
		}
		else if (trackPercentage<oldTrackPercentage){
			wrongWayTime++;
		}
		bool tmp=isInWrongWay;
		isInWrongWay=wrongWayTime>5;
		// The fine is counted only when the state turns on, not for each step spent driving the
		// wrong way.
		if(!tmp && isInWrongWay)
			wrongWayFinesNumber ++;
		oldTrackPercentage=trackPercentage;
		
		// The finish is detected only when the player car has a CarControl.
		if(lapNumber >= requiredLapNumber && carControl!=null){
			foreach(GameObject obj in disableAtFinish){
				obj.SetActiveRecursively(false);
			}
			raceFinished=true;
			finalOrder = order;
			finalTime=raceTime;
			finalWrongWayCount=wrongWayFinesNumber;
			finalOutOfTrackCount=outOfRoadFinesNumber;
			// The player car must carry a CarSpeedFines component.
			finalSpeedFinesCount=(int)carObject.GetComponent<CarSpeedFines>().fines.Count;
			
			// Example: with 4 cars, place 1, 1 wrong-way fine, 2 out-of-road fines, no speed fines
			// and 120 s, the score is 40000 - 100 - 20 - 0 - 1200 = 38680, truncated to int.
			finalScore = (int)(((orderList.Count-order+1)*10000)-(finalWrongWayCount*100)-(finalOutOfTrackCount*10)-(finalSpeedFinesCount*100)-(finalTime*10));
			Debug.LogWarning("GameIs Finished");
			// The HUD must be a direct child named racingHUD.
			GameObject hud=transform.FindChild("racingHUD").gameObject;
			hud.SendMessage("RaceIsFinished");
			if(audio)audio.Stop();
		}
	}
	
	void OnGUI(){
		if(carControl==null)
			return ;
		Rect message_rect=new Rect(Screen.width*0.1f,0,Screen.width*0.8f,Screen.height*0.3f);
		if(!raceStarted){
			// The countdown shows elapsed seconds truncated, counting up from 0.
			int sec=(int)elapsed;
			GUI.Label(message_rect,"Be ready "+sec,MessageStyle);
			return ;
		}
		if(debug){
		GUILayout.BeginArea(new Rect(Screen.width*0.25f,0,Screen.width*0.5f,Screen.height*0.5f));
			// Start allocates materialsName with exactly four entries, matching this loop.
			for(int i=0;i<4;i++){
				GUILayout.Label(materialsName[i]);
			}
		GUILayout.EndArea();
			GUI.Label(message_rect,"Out Of Road Fines is : "+outOfRoadFinesNumber,MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Total time in out is "+totalOutOfRoadTime,MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Track Percentage is : "+trackPercentage,MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Lap Number is : "+lapNumber +" / "+requiredLapNumber, MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Your Order is : "+order+" / "+(aiCars.Count+1), MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Your Wrong way Fines number is : "+wrongWayFinesNumber, MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"Your Speed is : "+carSpeed, MessageStyle);
			CarSpeedFines f= carObject.GetComponent<CarSpeedFines>();
			message_rect.y +=20;
			GUI.Label(message_rect,"Your Speed Fines is : "+f.fines.Count, MessageStyle);
			message_rect.y +=20;
			GUI.Label(message_rect,"����", MessageStyle);
			
		}
	}
	public string exitLevelName="";
	void Exit(){
		Application.LoadLevel(exitLevelName);
	}
	void Restart(){
		// Restart always loads the scene named track1, whatever scene is current.
		Application.LoadLevel("track1");
	}
	/// <summary>
	/// FixedUpdate reads this every step without a check, so the player car needs an
	/// AI4EdyVehiclePhysics.
	/// </summary>
	public ProRacingAI mainCarAi;
	protected ProRacingAI.InputParameters p;
	public GameObject[] disableAtFinish;
	
	
	[System.NonSerialized]
	public List<float> orderList;
	
	public float raceTime=0;
	/// <summary>
	/// Snapshot taken once at the player's finish.
	/// </summary>
	public int finalOrder=0;
	public float finalTime=0;
	public int finalWrongWayCount=0;
	public int finalOutOfTrackCount=0;
	public int finalSpeedFinesCount=0;
	public float finalScore=0;
}
