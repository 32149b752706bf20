/*
 * Runs a launch effect for the player's car. While launch is held with throttle, it pushes the
 * rear sideways by steering, moves the center of mass to the front axle and raises the skid
 * volume, and it restores both afterwards. Each frame it also blends this rig toward the car's
 * ExternalCam2 anchor and adds an animator-driven shake on top, but only for camera indices 0 or
 * 4, full acceleration and no visible Director.
 */
using UnityEngine;
using System.Collections;

public class LaunchCam : MonoBehaviour {
	public float fov;
	private RelayGUIInput rInput;
	public Animator anim;
	public CamSmoothFollow driftCam;
	private CameraControl cam;
	private Transform externalCam2;
	private CarControl control;
	private Rigidbody carRigidbody;
	private CarSound sound;
	private Camera camera;
	private GameSession session;

	private IEnumerator Start() {
		session = GameSession.instance;
		rInput = RelayGUIInput.instance;
		cam = GameObject.FindObjectOfType<CameraControl>();
		while (session.PlayerCar == null) yield return null;
		setupCar();
		camera = GetComponentInChildren<Camera>();
	}
	
	private void setupCar() {
		control = session.PlayerCar.GetComponent<CarControl>();
		carRigidbody = session.PlayerCar.GetComponent<Rigidbody>();
		sound = session.PlayerCar.GetComponent<CarSound>();
		externalCam2 = session.PlayerCar.findChildByName<Transform>("ExternalCam2");
		if (externalCam2 == null) {
			Debug.LogError("unable to find ExternalCam2 in car", session.PlayerCar);
		}
	}
	
	[ContextMenu("moveCenterOfMassForward")]
	private void moveCenterOfMassForward() {
		if (centerOfMassIsForward) return;
		centerOfMassIsForward = true;
		centerOfMassIsForwardRight = false;
		centerOfMassIsForwardLeft = false;
		// The target is the midpoint of the front wheels, passed to SetCenterOfMass in the car's
		// local space.
		var pos = control.WheelFL.transform.position * 0.5f + control.WheelFR.transform.position * 0.5f;
		control.SetCenterOfMass(control.transform.InverseTransformPoint(pos));
	}
	
	[ContextMenu("moveCenterOfMassToCOM")]
	private void moveCenterOfMassToCOM() {
		centerOfMassIsForward = false;
		centerOfMassIsForwardRight = false;
		centerOfMassIsForwardLeft = false;
		control.SetCenterOfMass(control.CenterOfMass.localPosition);
	}
	
	
	private void OnDisable() {
	}
	
	public bool applyForce = true;
	public float forceFactor = 1f;
	public float rotateSpeed = 1f;
	
	public float skidMaxVolume = 2f;
	/// <summary>
	/// A value of -1 means the car's own skid volume has not been saved yet; it is captured on the
	/// first launch and written back by StopForce.
	/// </summary>
	private float oldSkidMaxVolume = -1f;
	
	public float zoomInSpeed = 1f;
	public float zoomOutSpeed = 1f;
	public float zoomInMinSpeed = 0.1f;
	public float zoomOutMinSpeed = 0.1f;
	
	public int minVelocityShake = 50;
	public int maxVelocityShake = 100;
	
	
	private void Update() {
		if (control == null && session.PlayerCar != null) {
			// Clearing the flag keeps a launch from starting on the frame the car's components are
			// first cached.
			session.launchPressed = false;
			setupCar();
			return;
		}
		if (control == null) {
			return;
		}
		
		
		if (applyForce) {
			if (session.launchPressed && control.motorInput > 0) {
				ApplyForce();
			} else {
				StopForce();
			}
		}
		
		if (Director.IsVisible || rInput.accValue < 0.99f || (cam.m_currCamera != 0 && cam.m_currCamera != 4)) {
			// Blend 0 makes setMovement write a zero local position and an identity rotation, so
			// the rig snaps back.
			StopAnim();
			blend = 0f;
			setMovement();
		} else {
			if (session.launchPressed) {
				if (!isPlaying && control.motorInput > 0) {
					PlayAnim();
				}
			} else {
				if (isPlaying) {
					StopAnim();
				}
			}
			
			if (isPlaying) {
				// Speed falls as blend nears 1 but not below the minimum: with zoomInSpeed 1,
				// blend 0.5 gives 0.5, and at 0.95 the 0.05 is lifted to 0.1.
				var sp = (1f - blend) * zoomInSpeed;
				sp = Mathf.Clamp(sp, zoomInMinSpeed, zoomInSpeed);
				blend += Time.deltaTime * sp;
			} else {
				var sp = (1f - blend) * zoomOutSpeed;
				sp = Mathf.Clamp(sp, zoomOutSpeed, zoomOutSpeed);
				blend -= Time.deltaTime * sp;
			}
			
			blend = Mathf.Clamp01(blend);
			
			setMovement();
			
			if (control.motorInput > 0) {
				PlayShake();
			} else {
				StopShake();
			}

			
			if (carRigidbody != null) {
				velocity = carRigidbody.velocity.magnitude;
			}
			
			if (isShakePlaying) {
				if (session.launchPressed) {
					// The shake fades in over one second once clamped.
					shakeBlend += Time.deltaTime;
				} else {
					// With the defaults 50 and 100, a velocity of 75 gives 0.5.
					shakeBlend = Mathf.Clamp01((velocity - minVelocityShake) / (maxVelocityShake - minVelocityShake));
				}
				shakeBlend = Mathf.Clamp01(shakeBlend);
				// setMovement has just overwritten localPosition, so the offset is added fresh
				// each frame rather than accumulating.
				transform.localPosition += anim.transform.localPosition * shakeBlend;
			}
		}
	}
	
	private void ApplyForce() {
		// The force acts at the rear axle midpoint, along the car's negative right axis scaled by
		// steering.
		var pos = (control.WheelRL.transform.position + control.WheelRR.transform.position) * 0.5f;
		var dir = -control.transform.right * rInput.steerValue;
		carRigidbody.AddForceAtPosition(dir * forceFactor, pos);
		Debug.DrawRay(pos, dir * forceFactor);
		
		// This runs once per launch, and the flag lets StopForce skip work when no launch is
		// active.
		if (!isLaunchForce) {
			isLaunchForce = true;
			
			moveCenterOfMassForward();
			
			if (oldSkidMaxVolume == -1) {
				oldSkidMaxVolume = sound.skidMaxVolume;
			}
			sound.skidMaxVolume = skidMaxVolume;
		}
	}
	
	private void StopForce() {
		if (!isLaunchForce) return;
		isLaunchForce = false;
		
		moveCenterOfMassToCOM();
		
		sound.skidMaxVolume = oldSkidMaxVolume;
	}
	
	bool isPlaying;
	bool isLaunchForce;
	
	
	bool centerOfMassIsForwardRight;
	bool centerOfMassIsForwardLeft;
	bool centerOfMassIsForward;

	
	private void PlayAnim() {
		isPlaying = true;
		driftCam.reset = true;
	}
	
	private void StopAnim() {
		isPlaying = false;
	}
	
	float velocity;
	bool isShakePlaying;
	float shakeBlend;
	
	private void PlayShake() {
		if (isShakePlaying) return;
		isShakePlaying = true;
		
		anim.enabled = true;
		
		shakeBlend = 0;
	}
	
	private void StopShake() {
		if (!isShakePlaying) return;
		isShakePlaying = false;
		
		anim.enabled = false;
		
		shakeBlend = 0;
	}

	private float blend;

	private void setMovement() {
		if (externalCam2 == null) return;
		
		var externalCamPos = camera.transform.TransformDirection(camera.transform.localPosition);
		var newPos = transform.parent.transform.InverseTransformPoint(externalCam2.position - externalCamPos);
		
		var newRotate = Quaternion.Inverse(transform.parent.transform.rotation) * externalCam2.rotation;
		
		transform.localPosition = newPos * blend;
		// Slerp clamps its factor at 1, so with rotateSpeed above 1 the rotation reaches the
		// anchor before the position does.
		transform.localRotation = Quaternion.Slerp(Quaternion.identity, newRotate, blend * rotateSpeed);
	}
}
