using UnityEngine;

/// <summary>
/// On-screen stick: dragging moves the thumb up to radius pixels from the centre and position
/// gives the stick as -1..1 on each axis (y up accelerates, x steers); letting go centres it.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public Transform thumb;

	public float radius = 60f;

	public Vector2 position;

	private Vector2 drag;

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			drag = Vector2.zero;
			Apply();
		}
	}

	void OnDrag(Vector2 delta)
	{
		drag += delta;
		// The thumb stops at the rim, so dragging back moves it at once.
		float length = drag.magnitude;
		if (length > radius)
		{
			drag = drag * (radius / length);
		}
		Apply();
	}

	void OnDisable()
	{
		drag = Vector2.zero;
		Apply();
	}

	private void Apply()
	{
		position = radius > 0f ? drag / radius : Vector2.zero;
		if (thumb != null)
		{
			thumb.localPosition = new Vector3(drag.x, drag.y, thumb.localPosition.z);
		}
	}
}
