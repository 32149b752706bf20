using UnityEngine;

/// <summary>
/// Football arrow over the player's car pointing at the goal the team must score in; red or blue by
/// the player's team. It follows targetToFollow, or the player's car when that is not set.
/// </summary>
public class GoalMarker : MonoBehaviour
{
	public static GoalMarker instance;

	public GameObject redMarker;

	public GameObject blueMarker;

	public Vector3 offset = new Vector3(0f, 3f, 0f);

	public Transform targetToLookAt;

	public Transform targetToFollow;

	void Awake()
	{
		instance = this;
		Hide();
	}

	public void ShowRedMarker()
	{
		Show(true);
	}

	public void ShowBlueMarker()
	{
		Show(false);
	}

	public void Hide()
	{
		if (redMarker != null)
			redMarker.SetActive(false);
		if (blueMarker != null)
			blueMarker.SetActive(false);
	}

	private void Show(bool red)
	{
		if (redMarker != null)
			redMarker.SetActive(red);
		if (blueMarker != null)
			blueMarker.SetActive(!red);
	}

	void LateUpdate()
	{
		Transform follow = targetToFollow;
		if (follow == null && GameSession.instance != null && GameSession.instance.PlayerCar != null)
		{
			follow = GameSession.instance.PlayerCar.transform;
		}
		if (follow != null)
		{
			transform.position = follow.position + offset;
		}
		if (targetToLookAt != null)
		{
			// Points level, so the arrow does not tip towards the ground.
			Vector3 dir = targetToLookAt.position - transform.position;
			dir.y = 0f;
			if (dir != Vector3.zero)
			{
				transform.rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
