/*
 * Tints a car's skid smoke toward an influencer's color as the car approaches it. StartSmoke
 * stores the influencer and turns on per-frame blending. StopSmoke restores the color captured in
 * init and clears the influencer.
 */
using UnityEngine;

public class SmokeTrigger : MonoBehaviour {
	CarVisuals visual;
	ParticleAnimator pa;
	Color oldColor;
	public float currentDistance;
	bool enteredTrigger;
	SmokeInfluencer smokeInfluencer;
	public CarSmoke carSmoke;
	
	bool updateSmoke;
	void Start() {
		init();
	}
	
	void init() {
		
		// A set visual means init has already run, so repeat calls do nothing.
		if(visual!=null) return;
	
		visual = gameObject.GetComponent<CarVisuals>();
		Skidmarks skidmarks = visual.getSkidMark();
		if(skidmarks == null) {
			Debug.LogError("Skid mark is null ??");
			return;
		}
		
		pa = skidmarks.GetComponentInChildren( typeof(ParticleAnimator) ) as ParticleAnimator;
		pa.doesAnimateColor=false;
		// oldColor is both the blend origin and the color restored by StopSmoke.
		oldColor = visual.smokeColor;
		if(pa!=null) {
			pa.doesAnimateColor = true;
		}
	}
	
	public void StartSmoke(SmokeInfluencer sf) {
		smokeInfluencer=sf;
		if(carSmoke == null) carSmoke = gameObject.GetComponent<CarSmoke>();
		updateSmoke = true;
	}
	
	public void StopSmoke(SmokeInfluencer sf) {
		updateSmoke = false;
		visual.smokeColor = oldColor;
		if(pa!=null) {
			pa.doesAnimateColor = false;
		}
		smokeInfluencer=null;
	}
	
	void Update() {
		if(!updateSmoke) return;
		if(smokeInfluencer==null) return;
		// Blending pauses while CarSmoke reports process.
		if(carSmoke != null && carSmoke.process) return;
		currentDistance=Vector3.Distance(gameObject.transform.position, smokeInfluencer.transform.position);
		if(currentDistance <= smokeInfluencer.thresholdDistance) {
			Color newColor=new Color();
			// Example: with a threshold of 20 and a distance of 5, progress is 0.75, so the color
			// is three quarters of the way to cColor. Alpha is kept from oldColor, and beyond the
			// threshold the last color stays.
			var progress = 1 - (currentDistance/smokeInfluencer.thresholdDistance);
			newColor=Color.Lerp(oldColor, smokeInfluencer.cColor, progress);
			newColor.a = oldColor.a;
			
			visual.smokeColor = newColor;
			if(pa!=null) {
				pa.doesAnimateColor = false;
			}
		}
	}
}
