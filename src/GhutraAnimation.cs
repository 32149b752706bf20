/*
 * Blends an idle clip with a moving clip according to how fast this object travels. It uses
 * "Animated01" instead of "Animated" when the parent NetworkRigidbody's name contains any
 * specialCars entry, ignoring case.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhutraAnimation : MonoBehaviour {

	public Animation anim;
	public float animSpeed;
	public List<string> specialCars = new List<string>();

	private AnimationState idle;
	private AnimationState wave;
	private string country;
	private bool isSpecial;
	private Vector3 oldPos;
	private float elapsed;

	void Awake()
	{

	}

	// Use this for initialization
	void Start () 
	{
		NetworkRigidbody rigid = gameObject.GetComponentInParent<NetworkRigidbody>();
		
		if (rigid == null) {
			Debug.LogError("rigid is null");
			enabled = false;
			return;
		}

		if (specialCars.FindIndex (x => rigid.name.ToLower().Contains (x.ToLower())) != -1) {
			isSpecial = true;
		} else {
			isSpecial = false;
		}

		anim.Blend("GhuthraIdle");
		if(isSpecial){
			anim.Blend("Animated01");
		}else{
			anim.Blend("Animated");
		}
		idle = anim["GhuthraIdle"];
		
		if(isSpecial){
			wave = anim["Animated01"];
		}else{
			wave = anim["Animated"];
		}
		
		// Only the moving clip is checked here; a missing idle state is skipped by Update's null
		// test.
		if(wave == null)
		{
			Debug.LogError("wave animation not found");
			enabled = false;
			return;
		}
		
		oldPos = transform.position;
	}
	
	void Update() 
	{
		float deltaTime = Time.deltaTime;
		
		if (deltaTime < 0.001f)
			return;
		
		// Example: 0.04 units in 0.02 s gives 0.04 / 0.02 / 10 = 0.2, so the moving clip weighs
		// 0.2 at speed 0.2 and idle weighs 0.8; the result is clamped to 0 to 10.
		animSpeed = ((transform.position - oldPos).magnitude)/deltaTime/10f;
		
		animSpeed = Mathf.Clamp (animSpeed, 0, 10f);
		
		if(wave)
		{
			wave.weight = animSpeed;
			wave.speed = animSpeed;
		}
		
		if(idle)
		{
			idle.weight = 1 - animSpeed;
			idle.speed = 1f;
		}
		
		oldPos = transform.position;
	}
}
