/*
 * Drives an in-car racing HUD from the player car's rigidbody and input, and from the race state
 * read from RacingSystem. Each frame, Update turns the car's speed into a speedometer needle
 * angle. It also uses that speed to set how strongly and how fast a shared random spline offsets
 * the HUD objects and the camera, and eases both forward and back with throttle input. It then
 * copies counters, timer and state icons from RacingSystem into NGUI labels and sprites.
 * RaceIsFinished swaps the 3D HUD root for the 2D results root and fills in the final figures.
 */
using UnityEngine;
				
public class RacingHUD : MonoBehaviour 
{

	public GameObject Car {
		// Assigning a car at runtime re-caches its CarControl and OutOfRoadChecking, which Update
		// reads every frame; Start does the same for a car set in the inspector.
		set {
			car = value;
			carControl = car.GetComponent<CarControl>();	
			checker = car.GetComponent<OutOfRoadChecking>();
		} 
	}
	
	public RacingSystem racingSystem;
	public GameObject car;
	private CarControl carControl;
	private OutOfRoadChecking checker;
	
	
	public GameObject speedoNeedle;
	public int speedoMaxAngle;
	public int speedoMaxSpeed;
	private Vector2 speedoVel;
	private Vector3 speedoAngles;
	private Vector3 speedoStartAngles;
	
	public float hudMoveDist;
	public float hudMoveSpeed;
	public float hudSteerDist;
	private Vector3 hudMoveVec;
	private Vector3 orginalPos;
	
	
	public GameObject cameraObject;
	public Vector3 cameraShakeAmount;
	private Vector3 orginalCameraPosition;
	public float camMoveDist;
	public float camMoveSpeed;
	private Vector3 camMoveVec;
	
	// Shakes object by changing it's position along splines
	public GameObject[] shakingObjects;
	/// <summary>
	/// Rest positions of shakingObjects, captured in Start at matching indices; each frame's
	/// offsets are added to these rather than to the current position, so they never build up.
	/// </summary>
	private Vector3[] originalShakingPositions;
	public Vector3 shakeAmount;
	public float shakeTime = 1f;
	private float elapsedShakeTime;
	public iTween.LoopType shakeLoopType;
	public Space shakeSpace;
	private CatmullRomSplines shakeSpline;
	private Vector3 shakeVec;
	
	private Vector3 inputVec;

	public UILabel speedLabel;
	public UILabel wrongWayCountLabel;
	public UILabel outOfTrackCountLabel;
	public UILabel speedFinesLabel;
	public UILabel lapCounter;
	public UILabel order;
	public UILabel trackPercentage;
	public UILabel time;
	
	public UISprite wrongWayStop;
	public UISprite steering;
	public UISprite steering_h;
	public UISprite wrongWay;
	public UISprite wrongWay_h;
	public UISprite outOfTrack;
	public UISprite outOfTrack_h;
	public UISprite speedFine;
	public UISprite speedFine_h;
	public UISprite brake;
	public UISprite brake_h;
	
	/// <summary>
	/// Seconds since the last OnGameObjectCollision, added to in each Update; while it is 1 or less
	/// the HUD shake stays on even on the road.
	/// </summary>
	private float lastCarCollisionTime = 0;
	
	public GameObject finalResultHud;
	public UILabel finalPosLabel;
	public UILabel finalTimeLabel;
	public UILabel finalWrongWayLabel;
	public UILabel finalOutOfTrackLabel;
	public UILabel finalSpeedFinesLabel;
	public UILabel finalScoreValue;
	
	/// <summary>
	/// Builds a 20-point spline of random offsets; the int overload of Random.Range excludes 5, so
	/// each axis is one of -1.0, -0.8 … 0.8. It is called from both Awake and Start, so Start
	/// replaces the spline built in Awake.
	/// </summary>
	void createShakeSpline() {
		shakeSpline = new CatmullRomSplines();
		
		for (int i = 0; i < 20; i++) {
			float randX = UnityEngine.Random.Range(-5, 5)/5f;
			float randY = UnityEngine.Random.Range(-5, 5)/5f;
			float randZ = UnityEngine.Random.Range(-5, 5)/5f;
			shakeSpline.AddPoint(new Vector3(randX, randY, randZ));
		}	
	}
	
	// Use this for initialization
	void Start ()
	{
		if (car != null) {
			carControl = car.GetComponent<CarControl>();
			checker = car.GetComponent<OutOfRoadChecking>();
		}
		
		speedoAngles = Vector3.zero;
		speedoStartAngles = speedoNeedle.transform.localEulerAngles;
		
		hudMoveVec = Vector3.zero;
		
		if (cameraObject != null) {
			orginalCameraPosition = cameraObject.transform.localPosition;
		}
		
		if (shakingObjects.Length > 0) {
			originalShakingPositions = new Vector3[shakingObjects.Length];
			for (int ii = 0; ii < shakingObjects.Length; ii++) {
				originalShakingPositions[ii] = shakingObjects[ii].transform.localPosition;
			}
		}
		
		createShakeSpline();

		wrongWayStop.enabled = false;
		finalResultHud.SetActiveRecursively(false);	
	}
	
	
	void Awake(){
		createShakeSpline();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Speedometer rotation
		speedoVel.x = Vector3.Dot(car.rigidbody.velocity , car.transform.forward);
    	speedoVel.y = Vector3.Dot(car.rigidbody.velocity , car.transform.right);
		
		float speed = speedoVel.magnitude * 3.6f; // To convert from meters per second to kilometers per hour.
		
		// Linear map from km/h to a negative x rotation: with speedoMaxAngle 270 and
		// speedoMaxSpeed 240, 120 km/h gives -135 degrees from the start angles.
		speedoAngles.x = -speedoMaxAngle * (speed / speedoMaxSpeed);
		speedoNeedle.transform.localEulerAngles = speedoStartAngles + speedoAngles;
		
		
		
		// Throttle above half eases the HUD and camera forward at their speeds up to their max
		// distances, and otherwise back toward zero; the clamps keep both between 0 and the limit.
		if (carControl.motorInput > 0.5f) {
			hudMoveVec.z += Time.deltaTime*hudMoveSpeed;
			hudMoveVec.z = Mathf.Clamp(hudMoveVec.z, 0, hudMoveDist);
			
			camMoveVec.z += Time.deltaTime*camMoveSpeed;
			camMoveVec.z = Mathf.Clamp(camMoveVec.z, 0, camMoveDist);
			
			inputVec.z = 1;
		} else {
			hudMoveVec.z -= (Time.deltaTime*hudMoveSpeed);
			hudMoveVec.z = Mathf.Clamp(hudMoveVec.z, 0, hudMoveDist);
			
			camMoveVec.z -= Time.deltaTime*camMoveSpeed;
			camMoveVec.z = Mathf.Clamp(camMoveVec.z, 0, camMoveDist);
			
			inputVec.z = 0;
		}
		
		inputVec.x = carControl.steerInput;
		
		// Shaking
		float shakeCoef = Mathf.Clamp(speed/speedoMaxSpeed*2, 0, 1);

		// Faster driving shortens the time for one pass along the spline; with shakeTime 1 and
		// coef 0.5 a pass takes 0.5 s, and the 0.1 s floor applies at coef 1.
		float inverseShakeTime = shakeTime * (1-shakeCoef);
		inverseShakeTime = Mathf.Max(inverseShakeTime, 0.1f); // to avoid division by zero
		
		elapsedShakeTime += Time.deltaTime;
		
		if (elapsedShakeTime > inverseShakeTime) {
			elapsedShakeTime = 0;
		}
		
		// Runs from 0 to 1 over one pass and is the spline parameter.
		float currentShakePointNum = elapsedShakeTime/inverseShakeTime;
		
		shakeSpline.GetInterpolatedPoint(currentShakePointNum, out shakeVec);
		
		Vector3 currentShakeAmount = shakeAmount*shakeCoef;
		
		// HUD shake is zeroed while the car is on the road, unless it collided within the last
		// second; with no checker it always shakes.
		if (checker != null && !checker.isOutOfRoad && lastCarCollisionTime > 1)
		{
			currentShakeAmount = Vector3.zero;
		}
		
		Vector3 shakeCalc = shakeVec;
		shakeCalc.x *= currentShakeAmount.x;
		shakeCalc.y *= currentShakeAmount.y;
		shakeCalc.z *= currentShakeAmount.z;
		
		for (int ii = 0; ii < shakingObjects.Length; ii++) {
			// The side is judged from the current local x, so objects on the left and right move
			// opposite ways along forward when steering.
			if (shakingObjects[ii].transform.localPosition.x < 0) {
				shakingObjects[ii].transform.localPosition = originalShakingPositions[ii] + hudMoveVec 
					+ shakeCalc + Vector3.forward*hudSteerDist*inputVec.x;
			}
			else {
				shakingObjects[ii].transform.localPosition = originalShakingPositions[ii] + hudMoveVec 
					+ shakeCalc - Vector3.forward*hudSteerDist*inputVec.x;
			}
		}
		
		Vector3 currentCameraShakeAmount = cameraShakeAmount*shakeCoef;
		// Camera shake, unlike HUD shake, happens only while the car is out of the road.
		if (checker != null && !checker.isOutOfRoad)
		{
			currentCameraShakeAmount = Vector3.zero;
		}
		
		Vector3 cameraShakeCalc = shakeVec;
		cameraShakeCalc.x *= currentCameraShakeAmount.x;
		cameraShakeCalc.y *= currentCameraShakeAmount.y;
		cameraShakeCalc.z *= currentCameraShakeAmount.z;
		
		if (cameraObject != null) {
			// The camera's forward ease is subtracted, so it moves opposite to the HUD offset.
			cameraObject.transform.localPosition = orginalCameraPosition - camMoveVec + cameraShakeCalc;
		}
		
		if (racingSystem != null)
		{
			speedLabel.text = ((int)racingSystem.carSpeed).ToString();
			wrongWayCountLabel.text = racingSystem.wrongWayFinesNumber.ToString();
			outOfTrackCountLabel.text = racingSystem.outOfRoadFinesNumber.ToString();
			
			
			CarSpeedFines speedFinesObj = car.GetComponent<CarSpeedFines>();
			if (speedFinesObj != null && speedFinesObj.fines != null)
				speedFinesLabel.text = speedFinesObj.fines.Count.ToString();
			
			int lapCount = Mathf.Max(0, racingSystem.lapNumber);
			lapCounter.text = lapCount + "/" + racingSystem.requiredLapNumber;
			// The total counts the AI cars plus the player.
			order.text = racingSystem.order + "/" + (racingSystem.aiCars.Count + 1);
			// A value of 0.734 shows as "73%"; the format rounds to whole numbers.
			trackPercentage.text = string.Format("{0:0.}", racingSystem.trackPercentage*100f) + "%";
			
			
			int raceTime = (int)racingSystem.raceTime;
			// Fields are not zero-padded: 3725 s shows as "1:2:5".
			int sec = raceTime%60;
			int min = (raceTime/60)%60;
			int hour = (raceTime/60/60)%60;
			time.text = hour.ToString() + ":" + min.ToString() + ":" + sec.ToString();
			
			
			// Each "_h" sprite is the active variant and is shown in place of its plain sprite
			// while the state holds.
			wrongWayStop.enabled = racingSystem.isInWrongWay;
			wrongWay.enabled = !racingSystem.isInWrongWay;
			wrongWay_h.enabled = racingSystem.isInWrongWay;
			
			steering.enabled = carControl.steerInput == 0;
			steering_h.enabled = !(carControl.steerInput == 0);
			
			outOfTrack.enabled = !racingSystem.isOutOfRoad;
			outOfTrack_h.enabled = racingSystem.isOutOfRoad;
			
			brake.enabled = carControl.brakeInput == 0;
			brake_h.enabled = !(carControl.brakeInput == 0);
		}
		
		lastCarCollisionTime += Time.deltaTime;
	}
	
	//applied from OutOfRoadChecking script
	private void OnGameObjectCollision(GameObject obj)
	{
		lastCarCollisionTime = 0;
	}
	
	
	private void RaceIsFinished() {
		
		// The two UI roots are found by child name under this object, so renaming them breaks this
		// lookup.
		GameObject uiroot_3d = transform.FindChild("UI Root (3D)").gameObject;
		uiroot_3d.SetActiveRecursively(false);
		
		GameObject uiroot_2d = transform.FindChild("UI Root (2D)").gameObject;
		uiroot_2d.SetActiveRecursively(true);
		
		finalPosLabel.text = racingSystem.finalOrder.ToString();

		int seconds = (int)racingSystem.finalTime;
		int Csec = seconds%60;
		int Cmin = (seconds/60)%60;
		int Chour = (seconds/60/60)%60;
		finalTimeLabel.text = Chour.ToString() + ":" + Cmin.ToString() + ":" + Csec.ToString();
		
		finalWrongWayLabel.text = racingSystem.finalWrongWayCount.ToString();
		finalOutOfTrackLabel.text = racingSystem.finalOutOfTrackCount.ToString();
		finalSpeedFinesLabel.text = racingSystem.finalSpeedFinesCount.ToString();
		
		
		
		// The score is shown rounded to a whole number.
		finalScoreValue.text = string.Format("{0:0}", racingSystem.finalScore);

	}
}
