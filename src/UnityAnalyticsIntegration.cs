/*
 * Keeps its object alive across scene loads and starts the Unity Analytics SDK on Start.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
		DontDestroyOnLoad (gameObject);
        UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
    }
}
