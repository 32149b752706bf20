/*
 * Drives a car's turbo sound, effect and exhaust heat. Update reads the throttle and speed. Once
 * the throttle has armed the turbo, releasing it either fires a blow-off sound at high speed or
 * starts a rev when the car is standing. Each burst adds heat, which is clamped to MaxHeat and
 * cools over time; the heat value is copied to the exhaust material.
 */
using UnityEngine;
using System.Collections;

public class Turbo : MonoBehaviour 
{

	public float turboPitch = 1.0f;
	public float maxturboPitch = 1.1f;
	public int TurboVelocity = 15;
	public float HeatIncrement = 0.5f;
	public float MaxHeat = 5f;
	public AudioClip Turbosound;
	private CarControl control;
	private AudioSource mainAudio;
	private float checkInput;
	private bool playTurbo;
	private float velocity;
	public Transform Turboeffect;
	private float ExhaustTempreture = 0f;
	public MeshRenderer ExhaustHeatMesh;
	public float CoolDownTime = 0.1f;
	
	void Start () 
	{
		mainAudio = utiles.findChildByName<AudioSource>(gameObject, "Audio");
		control = gameObject.GetComponent<CarControl>();
		int turboSet = SceneParameters.Instance.TurboSpeed;
		// The scene's TurboSpeed raises the speed threshold. With the default 15 and a TurboSpeed
		// of 5, the threshold becomes 20.
		TurboVelocity = TurboVelocity + turboSet;
	}

	void Update () 
	{
		// The car cools at 0.1 per second and can dip slightly below zero before the next Heat or
		// SetHeat call clamps it.
		if(ExhaustTempreture > 0)
		{
			ExhaustTempreture -= Time.deltaTime * 0.1f;
		}
		
		if(mainAudio.pitch > turboPitch)
			mainAudio.pitch -= Time.deltaTime * 0.018f;
		
		if(Turboeffect)
		{
			// These checks use last frame's throttle and speed, because both are refreshed only
			// below.
			if(velocity < TurboVelocity && velocity > 0.2)
			{
				TurboOFF();
			}
			else if(checkInput == 0 && velocity < 0.1)
			{
				TurboOFF();
			}
		}
		
		checkInput = control.motorInput;
		velocity = rigidbody.velocity.magnitude;
		
		// Releasing the throttle above TurboVelocity + 5 (20 by default) fires Turbokit, and
		// releasing it near standstill restarts TurboRev.
		if(playTurbo)
		{
			if(checkInput < 1 && velocity > TurboVelocity + 5)
			{
				Turbokit();
			}
			else if(checkInput < 1 && velocity < 0.1)
			{
				StopCoroutine("TurboRev");
				StartCoroutine("TurboRev");
			}
		}
		
		if(checkInput > 0)
		{
			playTurbo = true;
		}

		// Writes the material value at most once every CoolDownTime seconds of real time.
		if(ExhaustHeatMesh != null && lastMeshUpdateTime < Time.realtimeSinceStartup - CoolDownTime)
		{
			ExhaustHeatMesh.material.SetFloat("_Multiplier", ExhaustTempreture);
			lastMeshUpdateTime = Time.realtimeSinceStartup;
		}
	}
	
	float lastMeshUpdateTime;

	void Turbokit()
	{
		if(!mainAudio.isPlaying)
		{
			// playTurbo is cleared only when the clip actually starts, so a busy audio source
			// retries on the next frame.
			Heat(HeatIncrement * 5);
			mainAudio.clip = Turbosound;
			mainAudio.volume = Settings.SFXVolume;
			mainAudio.Play();
			
			if(Turboeffect)
				Turboeffect.gameObject.SetActive(true);
			
			playTurbo = false;
		}
	}

	internal void Heat(float heat)
	{
		ExhaustTempreture += heat;
		ExhaustTempreture = Mathf.Clamp(ExhaustTempreture, 0 ,MaxHeat);
	}

	internal void SetHeat(float heat)
	{
		ExhaustTempreture = Mathf.Clamp(heat, 0 ,MaxHeat);
	}

	/// <summary>
	/// After a 0.3 s delay, raises the pitch by 0.02 while it is below maxturboPitch. It adds five
	/// times the heat if the throttle is held, and one step otherwise.
	/// </summary>
	IEnumerator TurboRev()
	{
		if(!mainAudio.isPlaying)
		{
			yield return new WaitForSeconds(0.3f);
			
			if(mainAudio.pitch < maxturboPitch)
				mainAudio.pitch = mainAudio.pitch + 0.02f;
			
			mainAudio.clip = Turbosound;
			mainAudio.volume = Settings.SFXVolume;

			mainAudio.PlayOneShot(Turbosound);
			if (control.motorInput > 0)
				Heat(HeatIncrement * 5);
			else
				Heat(HeatIncrement);
			
			if(Turboeffect)
				Turboeffect.gameObject.SetActive(true);
		}
	}
	
	void TurboOFF()
	{
		playTurbo = false;
		Turboeffect.gameObject.SetActive(false);
	}
}
