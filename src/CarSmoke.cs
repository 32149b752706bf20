using UnityEngine;

/// <summary>
/// Coloured tyre smoke of the smoke power-up: for the given time the car's smoke runs through the
/// player's saved smoke colours, then its own colour comes back. While it runs, smoke zones
/// (SmokeTrigger) leave the colour alone.
/// </summary>
public class CarSmoke : MonoBehaviour
{
	/// <summary>True while the coloured smoke runs; clearing it ends the smoke.</summary>
	public bool process;

	private CarVisuals visual;

	private Color originalColor;

	private Color[] colors;

	private float duration;

	private float elapsed;

	private bool applied;

	/// <summary>Starts the coloured smoke for duration seconds; 0 stops it.</summary>
	public void ApplySmoke(float duration)
	{
		if (visual == null)
		{
			visual = GetComponent<CarVisuals>();
		}
		if (visual == null)
		{
			return;
		}
		if (duration <= 0f)
		{
			process = false;
			Restore();
			return;
		}
		colors = GameSession.instance != null ? GameSession.instance.loadSmokeColors() : null;
		if (colors == null || colors.Length == 0)
		{
			return;
		}
		if (!applied)
		{
			originalColor = visual.smokeColor;
		}
		this.duration = duration;
		elapsed = 0f;
		applied = true;
		process = true;
	}

	void Update()
	{
		if (!applied)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (!process || elapsed >= duration)
		{
			process = false;
			Restore();
			return;
		}
		// The colours are spread evenly over the smoke time, blending from one to the next.
		float f = elapsed / duration * (colors.Length - 1);
		int i = Mathf.Min((int)f, colors.Length - 1);
		int j = Mathf.Min(i + 1, colors.Length - 1);
		visual.smokeColor = Color.Lerp(colors[i], colors[j], f - i);
	}

	private void Restore()
	{
		if (applied && visual != null)
		{
			visual.smokeColor = originalColor;
		}
		applied = false;
	}
}
