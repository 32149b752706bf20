/*
 * Moves a character to the point clicked with the left mouse button using a NavMeshAgent, and
 * drives its walk and idle clips from the agent's speed. A click ray that hits a collider with
 * none of the excludeObjectsHasComponent components moves pointObject to the hit point and sends
 * the agent there. Within reachDist of pointObject the agent stops and idle plays. AnimationSetup,
 * run from Start, finds the clip names on locomotionObject's Animation.
 */
using UnityEngine;
using System;

public class WalkAtClick : MonoBehaviour {
	public GameObject pointObject;
	public GameObject locomotionObject;
	public float reachDist;
	public float rayLength;
	public string[] excludeObjectsHasComponent;
	private NavMeshAgent agent;
	private Animation anim_;
	private Vector3 linkStart_;
	private Vector3 linkEnd_;
	private Quaternion linkRot_;

	private string locoState_ = "Locomotion_Stand";

	private string walkAnim;
	private string runAnim;
	private string idleAnim;

	void Start () {
		agent = gameObject.GetComponent<NavMeshAgent>();
		if(agent == null)
		{
			agent = gameObject.AddComponent<NavMeshAgent>();
		}
		// Off-mesh links are not crossed automatically.
		agent.autoTraverseOffMeshLink = false;
		agent.enabled = true;
		agent.updateRotation = true;
		agent.updatePosition = true;
		
		AnimationSetup();
		
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)) 
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, rayLength)) 
			{
				bool found = true;
				// Components are looked up by type name, and any match cancels the click.
				foreach(string cmp in excludeObjectsHasComponent)
				{
					if(hit.collider.GetComponent(cmp))
					{
						found=false;
						break;
					}

				}
				if(found)
				{
					// Rotation and position updates are turned back on here because arriving turns
					// them off.
					pointObject.transform.position = hit.point;
					agent.updateRotation = true;
					agent.updatePosition = true;
					agent.Resume();
					agent.SetDestination(pointObject.transform.position);
				}
			}
		}

		// Runs every frame, not only after a click, so while the character stays near pointObject
		// the agent is stopped and idle is cross-faded again every frame.
		var dist = ((gameObject.transform.position) - (pointObject.transform.position)).magnitude;
		if(dist < reachDist)
		{
			if(anim_ && idleAnim != string.Empty)
			{
				anim_.CrossFade(idleAnim,0.1f,PlayMode.StopAll);
			}
			if(agent != null)
			{
				agent.Stop();
				agent.updateRotation = false;
				agent.updatePosition = false;
			}
		}

		if(anim_ != null)
		{
			UpdateLocomotin();
		}
	}


	private void UpdateLocomotin()
	{
		if(anim_ == null)
		{
			// no anim found
			return;
		}
		
		float goalDist;
		Vector3 dif = (gameObject.transform.position) - (pointObject.transform.position);
		goalDist = dif.magnitude;

		// Both states blend the same way; the state only flips between Stand and Move around
		// reachDist.
		switch(locoState_)
		{
			case "Locomotion_Stand":
			UpdateAnimationBlend();
			// switch states
			if(goalDist > reachDist)
			{
				locoState_ = "Locomotion_Move";
			}
			
			break;
			
			case "Locomotion_Move":
			
			UpdateAnimationBlend();
			// switch states
			if(goalDist <= reachDist)
			{
				locoState_ = "Locomotion_Stand";
			}
			
			break;
			
		}
	}
	void UpdateAnimationBlend()
	{
		if(agent == null)
		{
			Debug.Log("No agent found");
			return;
		}

		// Walk playback speed is horizontal agent speed times 0.3: speed 2 plays the clip at 0.6.
		// Below 0.1 the blend switches to idle.
		float walkSpeedFactor = 0.3f;
		float runSpeed = 2.0f;
		float minMoveAnimSpeed = 0.1f;
		
		var vel = new Vector3(agent.velocity.x,0,agent.velocity.z);
		var speed = vel.magnitude;
		
		
		if(walkAnim != string.Empty)
		{
			anim_[walkAnim].speed = speed * walkSpeedFactor;
		}
		if(walkAnim != string.Empty)
		{
			if(speed > minMoveAnimSpeed)
			{
				anim_.CrossFade(walkAnim);
			}
			else
			{
				if(idleAnim != string.Empty)
				{
					anim_.CrossFade(idleAnim,0.1f,PlayMode.StopAll);
				}
			}
		}
	}
	
	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{
		
	}

	void AnimationSetup()
	{
		if(locomotionObject == null)
		{
			Debug.Log("GoTo : locomation object is null");
			return;
		}
		anim_ = locomotionObject.GetComponent<Animation>();
		if(anim_ == null)
		{
			Debug.Log("GoTo : no animation found : try to fix locomation object");
			return;
		}
		
		// clip setting
		if(anim_["walk"] != null)
		{
			walkAnim = "walk";
		}
		else if(anim_["Walk"] != null)
		{
			walkAnim = "Walk";
		}
		else
		{
			walkAnim = string.Empty;
		}
		if(anim_["run"] != null)
		{
			runAnim = "run";
		}
		else if(anim_["Run"] != null)
		{
			runAnim = "Run";
		}
		else
		{
			runAnim = string.Empty;
		}
		if(anim_["idle"] != null)
		{
			idleAnim = "idle";
		}
		else if(anim_["Idle"] != null)
		{
			idleAnim = "Idle";
		}
		else
		{
			idleAnim = string.Empty;
		}
		
		// play setup
		
		if(walkAnim != string.Empty)
		{
			// Walk is placed on layer 1, and SyncLayer(1) keeps the clips on that layer in step.
			anim_[walkAnim].layer = 1;
		}
		anim_.SyncLayer(1);

		if(idleAnim != String.Empty)
		{
			anim_.CrossFade(idleAnim,0.1f,PlayMode.StopAll);
		}
	}

}
