/*
 * Times wheelies from CarControl's four wheel-ground flags while the speed exceeds 1: front wheels
 * up, rear wheels up, or one side's wheels up. Update accumulates the running time into a current
 * value for each kind. When the car leaves every wheelie pose, it reports each positive current
 * time to GameData once and folds it into the matching total. getFinalScore returns the summed
 * totals.
 */
using UnityEngine;

public class WheelieTime : MonoBehaviour {
	
	CarControl carControl;
	RelayGUIInput rlInput;
	private GameSession session;
	
	public float currentFrontWheelieTime;
	public float totalFrontWheelieTime;

	public float currentRearWheelieTime;
	public float totalRearWheelieTime;

	public float currentSideWheelieTime;
	public float totalSideWheelieTime;
	
	public float rigidVelocity;
	public float timeOffset = 0.5f;
	float tempElapsed;
	
	void Start () {
		carControl = GetComponent<CarControl>();
		
		if(rlInput == null)
			rlInput = (RelayGUIInput) FindObjectOfType(typeof(RelayGUIInput));
		
		session = GameSession.instance;
	}
	
	void Update () {

		
		if (session.isGameOver) {
			return;
		}
		if(carControl == null)
			return;
		
		
		rigidVelocity = rigidbody.velocity.magnitude ;
		//front
		if(rigidVelocity>1 && 
		   !carControl.wheelFlOnGround && 
		   !carControl.wheelFrOnGround && 
		   carControl.wheelRlOnGround && 
		   carControl.wheelRrOnGround)
		{
			// All three kinds share tempElapsed, so it resets only when the car leaves every
			// wheelie pose; a change from one pose straight into another keeps counting on.
			tempElapsed += Time.deltaTime;
			
			if(tempElapsed >0){
				currentFrontWheelieTime =tempElapsed;   
			}
			
		}
		//rear
		else if(rigidVelocity>1 && carControl.wheelFlOnGround && 
		    carControl.wheelFrOnGround && 
		    !carControl.wheelRlOnGround && 
		    !carControl.wheelRrOnGround)
		{
			tempElapsed += Time.deltaTime;
			
			if(tempElapsed >0){
				currentRearWheelieTime =tempElapsed;   
			}
		}
		//left & right
		else if(rigidVelocity>1 && (carControl.wheelFlOnGround && 
		    			!carControl.wheelFrOnGround && 
		    			carControl.wheelRlOnGround && 
		    			!carControl.wheelRrOnGround ||
		    			!carControl.wheelFlOnGround && 
		    			carControl.wheelFrOnGround && 
		    			!carControl.wheelRlOnGround &&  
		    			carControl.wheelRrOnGround))
		{
			// Reached when both left wheels touch and both right wheels are up, or the reverse.
			tempElapsed += Time.deltaTime;
			
			if(tempElapsed >0){
				currentSideWheelieTime =tempElapsed;   
			}
		}else{

			if(tempElapsed > -timeOffset){
				Debug.Log("One time call");
				if(currentRearWheelieTime>0){
					Debug.Log("currentRearWheelieTime: "+currentRearWheelieTime);
					//register rear
					GameData.Wheelie_Rear(currentRearWheelieTime);
				}
				if(currentFrontWheelieTime>0){
					Debug.Log("currentFrontWheelieTime: "+currentFrontWheelieTime);
					//register front
					GameData.Wheelie_Front(currentFrontWheelieTime);
				}
				if(currentSideWheelieTime>0){
					Debug.Log("currentSideWheelieTime: "+currentSideWheelieTime);
					//register side
					GameData.Wheelie_Side(currentSideWheelieTime);
				}
				// Resetting to -timeOffset means a new wheelie counts only the part beyond
				// timeOffset: with 0.5, a 2 s wheelie records 1.5 s. The guard above makes the
				// reports run once per pose exit.
				tempElapsed = -timeOffset;	
			}
			if(currentFrontWheelieTime>0){
				totalFrontWheelieTime += currentFrontWheelieTime;
				currentFrontWheelieTime = 0;
			}

			if(currentRearWheelieTime>0){
				totalRearWheelieTime += currentRearWheelieTime;
				currentRearWheelieTime = 0;
			}
			if(currentSideWheelieTime>0){
				totalSideWheelieTime += currentSideWheelieTime;
				currentSideWheelieTime = 0;
			}
		}
	}
	/// <summary>
	/// Adds any wheelie still running to the totals, without clearing the current values, and
	/// returns the sum in seconds.
	/// </summary>
	public float getFinalScore(){
		if(currentFrontWheelieTime>0){
			totalFrontWheelieTime += currentFrontWheelieTime;
		}
		if(currentRearWheelieTime>0){
			totalRearWheelieTime += currentRearWheelieTime;
		}
		if(currentSideWheelieTime>0){
			totalSideWheelieTime += currentSideWheelieTime;
		}
		return totalFrontWheelieTime+ totalRearWheelieTime + totalSideWheelieTime;
	}	
}
