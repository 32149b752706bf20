/*
 * Switches the car's child particle emitters on while its parent CarControl shows near-full
 * throttle on the ground, and off otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSand : MonoBehaviour
{
	CarControl carControl;
	List<ParticleEmitter> particles = new List<ParticleEmitter>();
	
	void Start(){
		carControl = gameObject.GetComponentInParent<CarControl>();
		// With no parent CarControl the component disables itself, so Update never reads a null.
		if (carControl == null){enabled = false; return;}
		
		particles.AddRange(gameObject.GetComponentsInChildren<ParticleEmitter>());
	}
	
	void Update (){
		if (carControl.motorInput > 0.9f && carControl.grounded){
			for(int i=0; i<particles.Count; i++){
					particles[i].emit = true;
				}
		} else {
			for(int i=0; i<particles.Count; i++){
					particles[i].emit = false;
				}
		}
	}
}
