using UnityEngine;

/// <summary>
/// Tells whether the car has left the road: the ground under it is on the "Groundouter" layer. On
/// leaving the road OnCarOutTheRoad, and on a collision OnGameObjectCollision(other), is sent to
/// every object in forwardOnOutTo.
/// </summary>
public class OutOfRoadChecking : MonoBehaviour
{
	public GameObject[] forwardOnOutTo = new GameObject[0];

	public float rayLength = 3f;

	public bool isOutOfRoad;

	private int outerLayer;

	void Awake()
	{
		outerLayer = LayerMask.NameToLayer("Groundouter");
	}

	void FixedUpdate()
	{
		RaycastHit hit;
		bool outNow = false;
		if (Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, out hit, rayLength))
		{
			outNow = hit.collider.gameObject.layer == outerLayer;
		}
		if (outNow && !isOutOfRoad)
		{
			Forward("OnCarOutTheRoad", null);
		}
		isOutOfRoad = outNow;
	}

	void OnCollisionEnter(Collision collision)
	{
		Forward("OnGameObjectCollision", collision.gameObject);
	}

	private void Forward(string message, GameObject arg)
	{
		if (forwardOnOutTo == null)
		{
			return;
		}
		foreach (GameObject go in forwardOnOutTo)
		{
			if (go == null)
			{
				continue;
			}
			if (arg == null)
			{
				go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
