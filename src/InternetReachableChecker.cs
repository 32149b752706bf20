using UnityEngine;

/// <summary>
/// Keeps track of whether the device has a network, so a failed request can be told apart from a
/// server that is down. It is kept across scenes. The server's config may switch it off (its
/// object is then destroyed and the last answer stays).
/// </summary>
public class InternetReachableChecker : MonoBehaviour
{
	public static InternetReachableChecker instance;
	public static bool internetIsReachable = true;

	public float checkInterval = 5f;

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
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
