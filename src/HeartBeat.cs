using UnityEngine;
using System.Collections;

/// <summary>
/// Gives its object a short heartbeat pulse when told DoPulse (the main menu buttons do): a
/// camera zooms in and back, any other object grows and shrinks back.
/// </summary>
public class HeartBeat : MonoBehaviour
{
	public float pulseAmount = 0.05f;
	public float pulseTime = 0.2f;

	private bool pulsing;

	void DoPulse()
	{
		if (!pulsing && gameObject.activeInHierarchy)
			StartCoroutine(Pulse());
	}

	private IEnumerator Pulse()
	{
		pulsing = true;
		Camera cam = GetComponent<Camera>();
		float size = cam != null ? cam.orthographicSize : 0f;
		Vector3 scale = transform.localScale;
		float t = 0f;
		while (t < pulseTime)
		{
			t += Time.deltaTime;
			// Up and back down over pulseTime.
			float k = 1f + pulseAmount * Mathf.Sin(Mathf.Clamp01(t / pulseTime) * Mathf.PI);
			if (cam != null)
				cam.orthographicSize = size / k;
			else
				transform.localScale = scale * k;
			yield return null;
		}
		if (cam != null)
			cam.orthographicSize = size;
		else
			transform.localScale = scale;
		pulsing = false;
	}
}
