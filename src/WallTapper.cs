/*
 * Measures how long a car keeps touching walls above minSpeed. RegisterHit and UnRegisterHit keep
 * a duplicate-free list of ChangeColorOnHit contacts, and any collision clears that list. Update
 * counts a run while the list is non-empty and the speed exceeds minSpeed, adding each finished
 * run to totalTime.
 */
using UnityEngine;

public class WallTapper : MonoBehaviour {

	public float minSpeed = 50;
	
	CarControl carControl;
	RelayGUIInput rlInput;
	private GameSession session;
	
	public float currentTime;
	public float totalTime;
	
	public float rigidVelocity;
	public float timeOffset = 0.1f;
	float tempElapsed;
	
	public System.Collections.Generic.List<ChangeColorOnHit> walltaps = new System.Collections.Generic.List<ChangeColorOnHit>();

	void Start () {
		carControl = GetComponent<CarControl>();
		
		if(rlInput == null)
			rlInput = (RelayGUIInput) FindObjectOfType(typeof(RelayGUIInput));
		
		session = GameSession.instance;
		
	}

	public void RegisterHit (ChangeColorOnHit changeColorOnHit){
		if(walltaps == null)
			walltaps = new System.Collections.Generic.List<ChangeColorOnHit>();

		if(!walltaps.Contains(changeColorOnHit))
			walltaps.Add(changeColorOnHit);

		Debug.Log("Wall Taps Count : "+ walltaps.Count);
	}

	public void UnRegisterHit (ChangeColorOnHit changeColorOnHit){
		
		if(walltaps.Contains(changeColorOnHit))
			walltaps.Remove(changeColorOnHit);

		Debug.Log("Wall Taps Count : "+ walltaps.Count);
	}

	void Update () {
		
		if (session.isGameOver) {
			return;
		}
		if(carControl == null)
			return;

		bool isTapping = false;
		if(walltaps!=null && walltaps.Count>0)
			isTapping = true;


		
		rigidVelocity = rigidbody.velocity.magnitude;
		if(rigidVelocity>minSpeed && isTapping !=false){
			
			tempElapsed += Time.deltaTime;
			
			if(tempElapsed >0){
				currentTime =tempElapsed;   
			}
			
		}else{
			// After a run, tempElapsed is set to -timeOffset, so the next run must last timeOffset
			// before it counts: with 0.1, a 0.5 s run gives 0.4 s. The first run starts from 0 and
			// has no such delay.
			if(tempElapsed > -timeOffset){
				Debug.Log("One time call");
				
				if(currentTime>0)
					Debug.Log("currentTime: "+currentTime);
				
				tempElapsed = -timeOffset;	
			}
			if(currentTime>0){
				totalTime += currentTime;
				currentTime = 0;
			}
		}
	}

	void OnCollisionEnter (Collision collision){
		Debug.Log("WallTapper->OnCollisionEnter : "+collision.gameObject.name);

		if(walltaps!=null && walltaps.Count>0 )
			walltaps.Clear();
	}
}
