/*
 * Smooths a moving target by keeping its own position and velocity. Each Update estimates the
 * target's velocity from its change since the last call and aims at the target pushed ahead by
 * that velocity times prediction. It then blends the follower's velocity toward that aim by
 * deltaTime over smoothingTime. The reset overload snaps to the target and clears velocity.
 */
using UnityEngine;

public class SmoothFollower  {

	private Vector3 targetPosition;
	private Vector3 position;
	private Vector3 velocity;
	private float smoothingTime;
	private float prediction;

    public SmoothFollower(float smoothingTime)
    {
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = 1;
	}

	public SmoothFollower(float smoothingTime, float prediction)
	{
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = prediction;
	}
	
	public Vector3 Update(Vector3 targetPositionNew, float deltaTime) {
		Vector3 difference = (targetPositionNew-targetPosition)/deltaTime;
		targetPosition = targetPositionNew;
		// With deltaTime 0.02 and smoothingTime 0.1 the weight is 0.2; a frame longer than
		// smoothingTime gives weight 1, dropping the old velocity entirely.
		float weight = Mathf.Min(1,deltaTime/smoothingTime);
		velocity = velocity*(1-weight)+(targetPosition+difference*prediction-position)*weight;
		position += velocity*Time.deltaTime;
		return position;
	}

	public Vector3 Update(Vector3 targetPositionNew, float deltaTime, bool reset) {
		if (reset) {
			this.targetPosition = targetPositionNew;
			this.position = targetPositionNew;
			this.velocity = Vector3.zero;
			return position;
		}
		return Update(targetPositionNew, deltaTime);
	}

	public Vector3 GetPosition() {
		return position;
	}

	public Vector3 GetVelocity() {
		return velocity;
	}
}
