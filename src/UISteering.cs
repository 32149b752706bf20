using UnityEngine;

/// <summary>
/// On-screen steering wheel: dragging sideways turns it up to maxAngle either way, and position.x
/// is the steering -1 (left) to 1 (right). Let go, it turns back to the centre at returnSpeed.
/// </summary>
public class UISteering : MonoBehaviour
{
	public Transform wheel;

	public float maxAngle = 120f;

	/// <summary>Degrees turned per pixel dragged.</summary>
	public float sensitivity = 1f;

	/// <summary>Degrees per second the released wheel turns back.</summary>
	public float returnSpeed = 360f;

	public Vector2 position;

	private float angle;

	private bool pressed;

	void OnPress(bool isPressed)
	{
		pressed = isPressed;
	}

	void OnDrag(Vector2 delta)
	{
		angle = Mathf.Clamp(angle + delta.x * sensitivity, -maxAngle, maxAngle);
		Apply();
	}

	void OnDisable()
	{
		pressed = false;
		angle = 0f;
		Apply();
	}

	void Update()
	{
		if (!pressed && angle != 0f)
		{
			angle = Mathf.MoveTowards(angle, 0f, returnSpeed * Time.unscaledDeltaTime);
			Apply();
		}
	}

	private void Apply()
	{
		position = new Vector2(maxAngle > 0f ? angle / maxAngle : 0f, 0f);
		if (wheel != null)
		{
			wheel.localEulerAngles = new Vector3(0f, 0f, -angle);
		}
	}
}
