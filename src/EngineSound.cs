/*
 * Drives an engine audio clip by jumping its playback time to match a simulated gear. Each frame
 * reads the parent rigidbody's speed, the car's motor input and, when present, the drift state.
 * When the clip nears its end, it shifts up, shifts down or loops back inside the current gear's
 * section.
 */
using UnityEngine;

public class EngineSound : MonoBehaviour {

	[System.Serializable]
	public class Gear
	{
		public float loopPos = 0.0f;
		public float maxPitchFactor = 1.0f;
		
		/// <summary>
		/// Returns loopPos as a fraction of the clip length plus a random offset within ±revRandom;
		/// a 4 s clip, loopPos 0.5 and revRandom 0.05 give a time from 1.95 to 2.05 s.
		/// </summary>
		public float GetLoopTime(EngineSound owner)
		{
			float randomRev = Random.Range(-owner.revRandom,owner.revRandom);
			return loopPos * owner.audio.clip.length + randomRev;
		}
	}
	
	public  int currentGear = 0;
	
	
	
	
	public float revRandom  =0.05f;
	public int maxRevinCount=6;
	
	public  Gear[] gears;
	
	int  revinRepeatCount = 0;
	
	private  Rigidbody rigidbody;
	private AudioSource audio;
	private CarControl control;
	private CarSound carSound;
	
	
	
	private DriftCalculator drift;
	private float revingVolum = 0.0f;
	
	
	void  Awake(){
		carSound = GetComponentInParent<CarSound>();
	}
	
	
	void Start(){
		audio = GetComponent<AudioSource>();
		control = GetComponentInParent<CarControl>();
		
		currentGear = 0;
		rigidbody = GetComponentInParent<Rigidbody>();
		drift = GetComponentInParent<DriftCalculator>();
		
	}
	
	void Update () {
		Vector3 vel = rigidbody.velocity;
		// This is the rigidbody velocity magnitude in world units per second, compared against 1
		// and 10.
		float kmh = vel.magnitude;
		
		if(kmh<1){
			currentGear = 0; //stucked
			float minLoopTime = gears[currentGear].GetLoopTime(this);
			if(control.motorInput>0.0f){
				if(audio.time <minLoopTime){
					audio.time = minLoopTime;
				}
			}else{
				if( audio.time>= minLoopTime){
					audio.time = 0 ;
					revinRepeatCount =0;
				}
				
			}
		}else if( kmh <10){
			currentGear = 1;
		}
		
		currentGear = Mathf.Clamp(currentGear,0,gears.Length-1);
		Gear gear = gears[currentGear];
		
		//if drifting now, we should play some rev sound, because the wheel rotation and engine rotation is not sync.....
		if( drift!=null )
		{
			// revingVolum rises or falls by Time.deltaTime and is clamped to 0..1, so drift
			// revving starts about half a second after skidding sideways begins.
			bool reving = drift.IsSkiding && ! drift.Stright;
			if(reving){
				revingVolum +=Time.deltaTime;
			}else{
				revingVolum -=Time.deltaTime;
			}
			revingVolum = Mathf.Clamp01(revingVolum);
			if( revingVolum > 0.5f)
			{
				float minLoopTime = gears[currentGear].GetLoopTime(this);
				if( audio.time < minLoopTime ){
					audio.time = minLoopTime;
				}
			}
		}
		
		if( audio.time >= audio.clip.length-0.1f){
			
			// Shifting up needs speed of at least 10, a higher gear available, no drift revving
			// and positive motor input.
			bool shiftup =(kmh>=10) && (currentGear<gears.Length-1)  && revingVolum<0.5f && control.motorInput>0.0f;
			
			if(shiftup){
				currentGear++;
				audio.time =0;
				carSound.maxPitchFactor = gear.maxPitchFactor;
				revinRepeatCount =0;
			}
			else if( control.motorInput== 0.0f && currentGear>0)
			{
				currentGear--;
				audio.time =0 ;
				revinRepeatCount=0;
			}else{
				revinRepeatCount++;
				// With maxRevinCount 6, the clip loops back to the gear's section six times, and
				// on the seventh end restarts from 0.
				if(revinRepeatCount >maxRevinCount){
					audio.time =0;
					revinRepeatCount =0;
				}else{
					audio.time = gears[currentGear].GetLoopTime(this);
				}
				
			}
			
		}
	}
}
