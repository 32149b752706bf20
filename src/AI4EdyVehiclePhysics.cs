/*
 * Turns a ProRacingAI's decisions into CarControl commands on each physics step. Awake must run
 * before FixedUpdate because it caches the CarControl and rigidbody, creates the one reused
 * InputParameters object and initialises the AI.
 */
using UnityEngine;

public class AI4EdyVehiclePhysics : CarExternalInput, AIControlledVehicle
{
	public ProRacingAI AI;
	protected Transform _transform;
	protected Rigidbody _rigidbody;
	protected ProRacingAI.InputParameters p;
	public bool applyInput = true;

	public ProRacingAI GetAI ()
	{
		return AI;
	}

	public void Awake ()
	{
		m_CarControl = GetComponent<CarControl>();
		_transform = transform;
		_rigidbody = rigidbody;
		p = new ProRacingAI.InputParameters ();

		AI.Init (_rigidbody);
	}

	public void OnDrawGizmosSelected ()
	{
		AI.Draw ();
	}

	void Update ()
	{
		enabled = true;
	}

	void FixedUpdate ()
	{

		if (!applyInput)
			return;

		AI.GetInput (p);

		// Gear only changes below 1 unit/s: forward if throttle is at least brake, otherwise
		// reverse.
		if (Mathf.Abs (_rigidbody.velocity.magnitude) < 1f) {

			if (p.throttle > p.brake - float.Epsilon) {
				m_CarControl.gearInput = 1;
			} else {
				m_CarControl.gearInput = -1;
			}
		}

		// In reverse the pedals swap, so the AI's brake value feeds motorInput and its throttle
		// feeds brakeInput.
		if (m_CarControl.gearInput < 0) {
			var a = p.throttle;
			p.throttle = p.brake;
			p.brake = a;
		}


		m_CarControl.steerInput = p.steering;
		m_CarControl.motorInput = p.throttle;
		m_CarControl.brakeInput = p.brake;
		m_CarControl.handbrakeInput = p.handBreak;
	}
}
