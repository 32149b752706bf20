using UnityEngine;

/// <summary>
/// Camera effect of the nitro: the camera is pulled back by up to boostOffset as the boost builds,
/// and can be shaken for a moment (an explosion at the end of an effect). Only its own offset is
/// added to the position, so the camera scripts keep moving the camera.
/// </summary>
public class BoostCamera : MonoBehaviour
{
	public Vector3 boostOffset = new Vector3(0f, 0f, -0.6f);

	public float shakeTime = 0.5f;

	public float shakeAmount = 0.15f;

	private float boost;

	private float shakeLeft;

	private Vector3 applied;

	/// <summary>0 is no boost, 1 full boost.</summary>
	public void Boost(float amount)
	{
		boost = Mathf.Clamp01(amount);
	}

	/// <summary>Starts (true) or stops (false) a short shake.</summary>
	public void _ShakeCam(bool shake)
	{
		shakeLeft = shake ? shakeTime : 0f;
	}

	void LateUpdate()
	{
		Vector3 offset = boostOffset * boost;
		if (shakeLeft > 0f)
		{
			shakeLeft -= Time.deltaTime;
			offset += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
		}
		transform.localPosition += offset - applied;
		applied = offset;
	}
}
