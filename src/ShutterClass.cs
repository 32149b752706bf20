/*
 * Drives the first clip of this object's Animation through a cached AnimationState. While
 * Time.timeScale is zero, Update advances the clip by real elapsed time so the shutter still
 * moves. When the clip reaches its end in its current direction, animFinished is set. Unless
 * back_Anim is true, the whole root object is then destroyed. A static flag lets the ShutterHint
 * object survive only for the first shutter awakened.
 */
using UnityEngine;

public class ShutterClass : MonoBehaviour
{
	private static bool firstTime = true;
	private AnimationState shutterState;
	
	public float animSpeed = 1.0f;
	private float lastSpeed = 1.0f;
	
	public bool animFinished = false;
	
	private float lastRealTime = 0.0f;

	public bool back_Anim = false;//animation back player

	public GameObject ShutterHintObject;
	
	private void Awake()
	{
		if(this.ShutterHintObject == null)
		{
			this.ShutterHintObject = GameObject.Find("ShutterHint");
		}
		
		// firstTime is static, so every shutter after the first in the session removes the hint.
		if(!ShutterClass.firstTime && this.ShutterHintObject)
		{
			Destroy(this.ShutterHintObject);
		}
		
		ShutterClass.firstTime = false;
		
		animFinished = false;
		
		// Requires the Animation to have a default clip.
		shutterState = animation[animation.clip.name];
		
		shutterState.speed = animSpeed;
		
		lastRealTime = Time.realtimeSinceStartup;
	}
	
	public void backAnim()
	{
		animFinished = false;
		
		// Plays backwards from the end, so Update reports finished once normalizedTime reaches 0.
		shutterState.speed = -animSpeed;
		shutterState.normalizedTime = 1;
		shutterState.enabled = true;
		shutterState.weight = 1;

		lastRealTime = Time.realtimeSinceStartup;
	}
	
	public void Play()
	{
		if(this.ShutterHintObject)
		{
			Destroy(this.ShutterHintObject);
		}
		
		this.shutterState.enabled = true;
		this.shutterState.weight = 1;
		// Resumes from a non-negative point at speed 1, not animSpeed.
		this.shutterState.normalizedTime = Mathf.Max(0, shutterState.normalizedTime);
		this.shutterState.speed = 1;
	}
	
	public void Pause()
	{
		this.shutterState.enabled = true;
		this.shutterState.weight = 1;
		this.shutterState.speed = 0;
	}
	
	public bool isPaused
	{
		get{return shutterState.speed == 0;}
		// Pausing stores the current speed and resuming restores it. Setting the state it already
		// has is a no-op, so the stored speed is not overwritten with 0.
		set
		{
			if(value != this.isPaused)
			{
				if(value)
				{
					this.lastSpeed = shutterState.speed;
					
					shutterState.speed = 0;
				}
				else
				{
					shutterState.speed = lastSpeed;
				}
			}
		}
	}
	
	public float position
	{
		get{return shutterState.time;}
		set{shutterState.time = value;}
	}
	
	void Update()
	{
		if(Time.timeScale == 0)
		{
			// For example, 0.02 s of real time at speed 1 moves the clip 0.02 s.
			float deltaTime = Time.realtimeSinceStartup - lastRealTime;
			
			shutterState.time = shutterState.time + deltaTime * shutterState.speed;
			
			lastRealTime = Time.realtimeSinceStartup;
		}
		
		if((shutterState.normalizedTime <= 0 && shutterState.speed < 0)
		|| (shutterState.normalizedTime >= 1 && shutterState.speed > 0))
		{
			animFinished = true;
			
			if(!this.back_Anim)
			{
				this.DestroyRoot();
			}
		}

	}
	
	public void DestroyRoot()
	{
		if(Application.isPlaying)
		{
            Destroy(gameObject.transform.root.gameObject);
		}
	}
	
	/// <summary>
	/// If the root has a LoadSceneOnAnimTime, the level load starts and the shutter is frozen. The
	/// button refresh runs either way.
	/// </summary>
	void StartLoading()
	{
		if(Application.isPlaying)
		{
            LoadSceneOnAnimTime animPlayer = gameObject.transform.root.GetComponent<LoadSceneOnAnimTime>();
			
			if(animPlayer)
			{
				animPlayer.LoadTheLevel();
				this.isPaused = true;
			}
			OnButtonsAnimationPlay();
		}

	}
	void OnButtonsAnimationPlay(){
		GameObject gamePlayButtons = GameObject.Find("gamePlayButtones");
		if(gamePlayButtons != null){
			// Turning the object off and on runs its OnDisable and OnEnable handlers again.
			gamePlayButtons.SetActive(false);
			gamePlayButtons.SetActive(true);
		}
	}
}
