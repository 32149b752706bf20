using UnityEngine;

/// <summary>
/// The eagle of the desert tracks: ComeTo flies it to a point (the falcon seat of a resting car)
/// and raises OnLand when it arrives; TakeOff sends it back up to where it came from.
/// </summary>
public class Eagle : MonoBehaviour
{
	public delegate void LandHandler();

	public event LandHandler OnLand;

	public float speed = 10f;

	public string flyAnimation = "fly";

	public string landAnimation = "land";

	private Vector3 home;

	private Vector3 destination;

	private bool flying;

	private bool landing;

	void Start()
	{
		home = transform.position;
	}

	public void ComeTo(Vector3 point)
	{
		destination = point;
		flying = true;
		landing = true;
		Play(flyAnimation);
	}

	public void TakeOff()
	{
		destination = home;
		flying = true;
		landing = false;
		Play(flyAnimation);
	}

	void Update()
	{
		if (!flying)
		{
			return;
		}
		Vector3 dir = destination - transform.position;
		if (dir != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
		transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
		if (transform.position == destination)
		{
			flying = false;
			if (landing)
			{
				Play(landAnimation);
				if (OnLand != null)
				{
					OnLand();
				}
			}
		}
	}

	private void Play(string clip)
	{
		if (animation != null && animation[clip] != null)
		{
			animation.CrossFade(clip);
		}
	}
}
