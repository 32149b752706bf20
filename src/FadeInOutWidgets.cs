using UnityEngine;

/// <summary>
/// Fades all NGUI widgets under an object in or out. While hidden its colliders are off; the
/// receiver, if any, is told DisableCollider when the fade out starts and EnableCollider when the
/// fade in ends.
/// </summary>
public class FadeInOutWidgets : MonoBehaviour
{
	private UIWidget[] widgets;
	private float[] fullAlpha;
	private GameObject receiver;
	private bool show;
	private float duration;
	private float elapsed;
	private bool running;
	private System.Collections.Generic.List<Collider> switchedOff = new System.Collections.Generic.List<Collider>();

	/// <summary>
	/// Fades go's widgets in (inOut true) or out over time seconds.
	/// </summary>
	public static void showHideGO(GameObject go, GameObject receiver, bool inOut, float time)
	{
		if (go == null)
			return;
		FadeInOutWidgets fade = go.GetComponent<FadeInOutWidgets>();
		if (fade == null)
			fade = go.AddComponent<FadeInOutWidgets>();
		fade.Begin(receiver, inOut, time);
	}

	private void Begin(GameObject receiver, bool inOut, float time)
	{
		if (widgets == null)
		{
			widgets = gameObject.GetComponentsInChildren<UIWidget>(true);
			fullAlpha = new float[widgets.Length];
			for (int i = 0; i < widgets.Length; i++)
				fullAlpha[i] = widgets[i].color.a;
		}
		this.receiver = receiver;
		show = inOut;
		duration = time;
		elapsed = 0f;
		running = true;

		if (!show)
		{
			SetColliders(false);
			if (receiver != null)
				receiver.SendMessage("DisableCollider", SendMessageOptions.DontRequireReceiver);
		}
		// An inactive object gets no Update, so it takes the end state at once.
		if (duration <= 0f || !gameObject.activeInHierarchy)
			Finish();
	}

	void Update()
	{
		if (!running)
			return;
		elapsed += Time.deltaTime;
		float k = Mathf.Clamp01(elapsed / duration);
		SetAlpha(show ? k : 1f - k);
		if (k >= 1f)
			Finish();
	}

	private void Finish()
	{
		running = false;
		SetAlpha(show ? 1f : 0f);
		if (show)
		{
			SetColliders(true);
			if (receiver != null)
				receiver.SendMessage("EnableCollider", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void SetAlpha(float k)
	{
		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget w = widgets[i];
			if (w == null)
				continue;
			Color c = w.color;
			c.a = fullAlpha[i] * k;
			w.color = c;
		}
	}

	// Hiding switches off the colliders that were on; showing switches those back on.
	private void SetColliders(bool on)
	{
		if (on)
		{
			foreach (Collider c in switchedOff)
			{
				if (c != null)
					c.enabled = true;
			}
			switchedOff.Clear();
			return;
		}
		foreach (Collider c in gameObject.GetComponentsInChildren<Collider>(true))
		{
			if (c.enabled)
			{
				c.enabled = false;
				switchedOff.Add(c);
			}
		}
	}
}
