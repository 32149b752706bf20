/*
 * Drives the car's child particle systems from the parent rigidbody's speed each frame, choosing
 * one of three settings. Grounded at 20 or more uses the Max fields with a particle cap of twice
 * the speed. Grounded from 2 to under 20 uses the Min fields with a cap of the speed plus 20.
 * Otherwise the cap drops to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarWater : MonoBehaviour
{
	CarControl carControl;
	List<ParticleSystem> particles = new List<ParticleSystem>();

	
	public float maxparticlesSize = 2.2f;
	public float minparticlesSize = 1.2f;
	
	public float GravityMax = 0.1f;
	public float GravityMin = 0.2f;
	
	public float LifetimeMax = 1.5f;
	public float LifetimeMin = 0.5f;
	
	public int EmissionrateMax = 20;
	public int EmissionrateMin = 1;
	float velocity;
	
	void Start(){
		carControl = gameObject.GetComponentInParent<CarControl>();
		if (carControl == null){enabled = false; return;}
		
		particles.AddRange(gameObject.GetComponentsInChildren<ParticleSystem>());
	}
	
	void Update (){
		velocity = transform.parent.rigidbody.velocity.magnitude;
		if (carControl.grounded && velocity >= 20f){
			for(int i=0; i<particles.Count; i++){
					// The float is truncated before doubling: a speed of 30.7 becomes 30, giving a
					// cap of 60.
					particles[i].maxParticles = (int)velocity*2;
					particles[i].startSize = maxparticlesSize;
					particles[i].gravityModifier = GravityMax;
					particles[i].startLifetime = LifetimeMax;
					particles[i].emissionRate = EmissionrateMax;
				}
		} 
		else if (carControl.grounded && velocity >= 2f){
			for(int i=0; i<particles.Count; i++){
					particles[i].maxParticles =(int)velocity+20;
					particles[i].startSize = minparticlesSize;
					particles[i].gravityModifier = GravityMin;
					particles[i].startLifetime = LifetimeMin;
					particles[i].emissionRate = EmissionrateMin;
				}
		}else {
			for(int i=0; i<particles.Count; i++){
					// A cap of 0 stops new particles while the Min settings stay applied.
					particles[i].maxParticles = 0;
					particles[i].startSize = minparticlesSize;
					particles[i].gravityModifier = GravityMin;
					particles[i].startLifetime = LifetimeMin;
					particles[i].emissionRate = EmissionrateMin;
				}
		}
	}
}
