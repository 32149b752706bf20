using UnityEngine;

/// <summary>
/// Keeps track of whether the device has a network, so a failed request can be told apart from a
/// server that is down. The server's config may switch it off (its object is then destroyed and
/// the last answer stays).
/// </summary>
public class InternetReachableChecker : MonoBehaviour
{
	public static InternetReachableChecker instance;
	public static bool internetIsReachable = true;

	public float checkInterval = 5f;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		InvokeRepeating("Check", 0f, checkInterval);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	void Check()
	{
		internetIsReachable = NetworkChecker.CheckInternetConnection();
	}
}
