/*
 * Holds the parts and settings of a burst-tyre prefab that carTyrePuncher reads and writes,
 * including the radius multiplier, drift and heat. Each frame it shows the heat as a frozen frame
 * of the default animation clip, and the tyre copies the wheel's position and rotation.
 */
using UnityEngine;

public class puncherTyre : MonoBehaviour {

	
	[System.Serializable]
	public class heatCtrl{
		public float heatValue = 0;
		public float heatUpSpeed = 5;
		public float coolDownSpeed = 5;
	}

	[HideInInspector()]
	public Transform wheel;
	public Transform tyre;
	public Transform heatVisual;
	public Transform alloy;

	public sparkMesh sparks;
	public ParticleSystem sparksParticles;
	public ParticleEmitter roundParticles;

	public float radius = 0.85f;
	public float drift = 250;

	public heatCtrl heat = new heatCtrl ();

	// Use this for initialization
	void Start ()
	{
	}


	void Update () {
		
		if (!animation.IsPlaying(animation.clip.name)) {
			animation.Play(animation.clip.name);
				}
		
		// heatValue runs from 0 to 255 and maps to normalizedTime, so 127.5 shows the clip's
		// midpoint. Speed 0 holds that frame.
		animation [animation.clip.name].normalizedTime = ((heat.heatValue / 255));
		animation [animation.clip.name].speed = 0;
		if (wheel && tyre) {
			tyre.transform.position = wheel.position;
			tyre.transform.rotation = wheel.rotation;
		}
	}
}
