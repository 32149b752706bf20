using UnityEngine;

/// <summary>
/// A point kept out of walls and buildings: AvoidObst moves it to a wanted position, or, when
/// something stands between the target and that position, just in front of it.
/// </summary>
public class KeepInBounds : MonoBehaviour
{
	private static KeepInBounds _instance;

	/// <summary>Layers that block the view: wall, ground and buildings.</summary>
	public LayerMask obstacles;

	public float margin = 0.5f;

	public static KeepInBounds Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<KeepInBounds>();
			}
			if (_instance == null)
			{
				_instance = new GameObject("KeepInBounds").AddComponent<KeepInBounds>();
				_instance.obstacles = (1 << LayerMask.NameToLayer("wall")) | (1 << LayerMask.NameToLayer("ground")) | (1 << LayerMask.NameToLayer("Buildings"));
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	public static void AvoidObst(Vector3 position, Vector3 target)
	{
		KeepInBounds k = Instance;
		Vector3 dir = position - target;
		float distance = dir.magnitude;
		RaycastHit hit;
		if (distance > 0f && Physics.Raycast(target, dir / distance, out hit, distance, k.obstacles))
		{
			position = hit.point - dir / distance * k.margin;
		}
		k.transform.position = position;
	}
}
