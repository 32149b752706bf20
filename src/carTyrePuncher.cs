/*
 * Turns one wheel of this car into a burst tyre. carPuncher hides the wheel mesh and spawns a
 * burst-tyre prefab carrying puncherTyre. It then shrinks the wheel collider and mesh by the
 * prefab's radius, sets the suspension spring to 1, and swaps in the prefab's forward friction
 * drift, saving each old value first. Update heats the prefab while CarVisuals.wheelSparks for
 * that wheel is positive, cools it otherwise, and drives the spark particles. Once the wheel's
 * health is above zero, Reset restores the saved values and destroys both the spawned tyre and
 * this component. The static list all holds every live instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class carTyrePuncher : MonoBehaviour {

	/// <summary>
	/// -1 means no wheel is punctured, and carPuncher acts only in that state, so each component
	/// handles one wheel.
	/// </summary>
	public int puncheredWheel = -1;
	public float flipDownTimmer = 5;
	
	public GameObject puncheredTyre;
	public GameObject carObject;
	public GameObject orginalObject;

	public GameObject burstedAlloyObject;

	public ParticleSystem sparksParticles;
	public ParticleEmitter roundParticles;
	public CarWheel orginalCarWheel;

	public bool carFlipped = false;

	internal static List<carTyrePuncher> all = new List<carTyrePuncher>();
	void Awake () {
		all.Add (this);
	}

	void OnDestroy () {
		all.Remove (this);
	}

	public sparkMesh sparks;
	Vector3 oldForce = Vector3.zero;

	void Start(){

		if (!puncheredTyre) {
			// Falls back to the "tyreBurst" prefab from Resources.
			puncheredTyre = Resources.Load ("tyreBurst") as GameObject;
		}
		hideFlags = HideFlags.HideInInspector;
	}

	bool startFliping;
	float oldSpeed;

	void Update ()
	{
		if (!puncheredTyre && !pt) {
			return;
		}

		// Emission is turned off every frame and turned back on below only while the spark budget
		// lasts.
		if (sparksParticles)
			sparksParticles.enableEmission = false;
		if (roundParticles)
			roundParticles.emit = false;

		// wheelSparks works as a spark budget. Each frame it is positive, the tyre heats by
		// heatUpSpeed times deltaTime, capped at 255, and the budget drops by 0.1; for example,
		// 0.35 lasts four frames. At zero or below, heat falls by coolDownSpeed times deltaTime,
		// floored at 0.
		if (cv.wheelSparks [puncheredWheel] <= 0) {
			if (pt!=null && pt.heat != null)
			pt.heat.heatValue = Mathf.Max (0, pt.heat.heatValue - Time.deltaTime * pt.heat.coolDownSpeed);

			return;
		}
		if (pt!=null)
		pt.heat.heatValue = Mathf.Min (255, pt.heat.heatValue + Time.deltaTime * pt.heat.heatUpSpeed);

		cv.wheelSparks [puncheredWheel] -= 0.1f;
	
		if (sparksParticles) {
			sparksParticles.particleSystem.enableEmission = true;
			roundParticles.emit = sparksParticles.particleSystem.enableEmission;

			sparksParticles.transform.parent.position = sparks.transform.position;
			// With gearInput above zero, the particle parent is turned 180 degrees about Y from
			// the car's rotation.
			if (cc.gearInput <= 0) {
				sparksParticles.transform.parent.rotation = this.transform.rotation;
			} else {
				sparksParticles.transform.parent.rotation = this.transform.rotation * Quaternion.Euler (0, -180, 0);
			}
		}
		// Health above zero ends the puncture, and Reset removes this component.
		if (cw != null && cw.health > 0) {
			Reset ();
		}
	}

	CarControl cc;
	CarVisuals cv;
	puncherTyre pt;

	public void carPuncher(int wheelIndex)
	{

		if(puncheredWheel != -1){
			return ;
		}
		if(!puncheredTyre){Start();}
		puncheredWheel = wheelIndex;
		GameObject go = this.gameObject;
		Debug.Log ("asdasdasd  aDSDS "+puncheredWheel);
		carObject = go;
		cc = go.GetComponent<CarControl> ();
		cv = go.GetComponent<CarVisuals> ();
		// Indices 0 to 3 select FL, FR, RL, RR. Any other index uses FL, but puncheredWheel keeps
		// the given index, which Update uses to index wheelSparks.
		switch (puncheredWheel) {
		case 0:
			cw = cc.WheelFL;
			wm = cv.MeshFL;
			break;
		case 1:
			cw = cc.WheelFR;
			wm = cv.MeshFR;
			break;
		case 2:
			cw = cc.WheelRL;
			wm = cv.MeshRL;
			break;
		case 3:
			cw = cc.WheelRR;
			wm = cv.MeshRR;
			break;
		default:
			cw = cc.WheelFL;
			wm = cv.MeshFL;
			break;
		}
		Debug.Log ("wheel   : "+cw+"   "+wheelIndex);

		// If the wheel mesh is already hidden, puncheredWheel is still set but nothing is spawned
		// and pt stays null.
		if (wm.GetComponent<MeshRenderer> ().enabled) {

			orginalCarWheel = cw;
			wm.GetComponent<MeshRenderer>().enabled = false;
			MeshRenderer[] mesh =  wm.GetComponentsInChildren<MeshRenderer>();
			if(mesh!=null)
			{
				foreach (MeshRenderer r in mesh) {
					r.enabled = false;
				}
			}
		
		    orginalObject = wm.gameObject;

			// A prefab set on CarVisuals takes priority over this component's own.
			burstedAlloyObject = Instantiate (cv.puncheredTyre ? cv.puncheredTyre : puncheredTyre) as GameObject;

			pt = burstedAlloyObject.GetComponent<puncherTyre> ();

			// Each original value is saved before it is scaled so Reset can restore it exactly;
			// for example, a radius of 0.4 with pt.radius 0.85 becomes 0.34.
			oldTyreScale = pt.tyre.transform.localScale;
			pt.tyre.transform.localScale *= pt.radius;
			WheelCollider wheelCollider = cw.getWheelCollider ();
			oldWheelRadius = wheelCollider.radius;
			wheelCollider.radius *= pt.radius;
			oldSpring = wheelCollider.suspensionSpring;
			JointSpring suspensionSpring = wheelCollider.suspensionSpring;
			suspensionSpring.spring = 1;
			wheelCollider.suspensionSpring = suspensionSpring;
			oldDrift = cc.ForwardWheelFriction.drift;
			cc.ForwardWheelFriction.drift = pt.drift;
			
			oldWmLocalScale = wm.localScale;
			wm.localScale *=pt.radius;
			pt.wheel = wm;
			sparks = pt.sparks;
			sparksParticles = pt.sparksParticles;
			roundParticles = pt.roundParticles;


		}
	}


	CarWheel cw ;
	Transform wm;
	void tyreSparks(){
	}

	/// <summary>
	/// Re-enables only the wheel's own renderer, doubles its scale and the collider radius,
	/// destroys the spawned tyre and disables this component.
	/// </summary>
	private void ToDestroy (){

		if (puncheredWheel < 0)
			return;
		puncheredWheel = -1;
		orginalObject.transform.localScale *=2;
		orginalObject.GetComponent<MeshRenderer> ().enabled = true;
		orginalCarWheel.getWheelCollider ().radius *=2;
		
		DestroyObject (burstedAlloyObject);
		enabled = false;

	}



	Vector3 oldTyreScale;
	float oldWheelRadius;
	JointSpring oldSpring;
	Vector3 oldWmLocalScale;
	float oldDrift;
	/// <summary>
	/// Depends on carPuncher having spawned a tyre, since it reads pt, wm and cw. It destroys this
	/// component at the end, so a later puncture needs a new carTyrePuncher.
	/// </summary>
	internal void Reset ()
	{
		wm.GetComponent<MeshRenderer> ().enabled = true;
		MeshRenderer[] mesh =  wm.GetComponentsInChildren<MeshRenderer>();
		if(mesh!=null)
		{
			foreach (MeshRenderer r in mesh) {
				r.enabled = true;
			}
		}

		pt.tyre.transform.localScale = oldTyreScale;

		WheelCollider wheelCollider = cw.getWheelCollider ();
		wheelCollider.radius = oldWheelRadius;
		wheelCollider.suspensionSpring = oldSpring;
		cc.ForwardWheelFriction.drift = oldDrift;

		wm.localScale = oldWmLocalScale;

		if (burstedAlloyObject != null) {
			Destroy (burstedAlloyObject);
		}
		Destroy (this);
	}
}
