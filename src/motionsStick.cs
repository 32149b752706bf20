using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A swipe control of the motions layout: a touch that starts in area (screen part, 0..1) and moves
/// at least deadZone pixels in direction makes the named force ("Right", "Accelerate", ...) active
/// until the finger lifts. RelayGUIInput asks with getForceActive.
/// </summary>
public class motionsStick : MonoBehaviour
{
	private static List<motionsStick> all = new List<motionsStick>();

	public string forceName;

	public Rect area = new Rect(0f, 0f, 1f, 1f);

	public Vector2 direction = new Vector2(1f, 0f);

	public float deadZone = 30f;

	/// <summary>Pixels of movement for a full force.</summary>
	public float range = 120f;

	private int finger = -1;

	private Vector2 start;

	private Vector2 force;

	private bool active;

	void OnEnable()
	{
		all.Add(this);
	}

	void OnDisable()
	{
		all.Remove(this);
		finger = -1;
		active = false;
	}

	/// <summary>True when an enabled stick of that name is active; force is then its move, -1..1 per axis.</summary>
	public static bool getForceActive(string name, ref Vector2 forceDirection)
	{
		foreach (motionsStick s in all)
		{
			if (s.active && s.forceName == name)
			{
				forceDirection = s.force;
				return true;
			}
		}
		return false;
	}

	void Update()
	{
		bool seen = false;
		foreach (Touch t in Input.touches)
		{
			if (finger == -1 && t.phase == TouchPhase.Began && InArea(t.position))
			{
				finger = t.fingerId;
				start = t.position;
			}
			if (t.fingerId != finger)
			{
				continue;
			}
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				break;
			}
			seen = true;
			Vector2 move = t.position - start;
			force = new Vector2(Mathf.Clamp(move.x / range, -1f, 1f), Mathf.Clamp(move.y / range, -1f, 1f));
			// Movement along direction, in pixels.
			float along = direction.magnitude > 0f ? (move.x * direction.x + move.y * direction.y) / direction.magnitude : 0f;
			active = along >= deadZone;
		}
		if (!seen)
		{
			finger = -1;
			active = false;
			force = Vector2.zero;
		}
	}

	private bool InArea(Vector2 p)
	{
		float x = Screen.width > 0 ? p.x / Screen.width : 0f;
		float y = Screen.height > 0 ? p.y / Screen.height : 0f;
		return area.Contains(new Vector2(x, y));
	}
}
