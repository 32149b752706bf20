/*
 * Turns toward target at most once per tenth of a second of real time, and only while rendered
 * visible. Time is measured with realtimeSinceStartup, so a zero timeScale does not stop it.
 */
using UnityEngine;

public class LookAtTheTargetVisible : MonoBehaviour {

    public Transform target;

    private float deltaTime = 0.0f;
    private float lastRealtime;
    /// <summary>
    /// Starting above 0.1 makes the first Update turn at once.
    /// </summary>
    private float elapsed = 2;

    // Use this for initialization
    void Start ()
    {

    }
    void OnAwake() {
        lastRealtime = Time.realtimeSinceStartup;
    }

    float getRealDeltaTime()
    {
        float realtimeSinceStartup = Time.realtimeSinceStartup;
        float time = realtimeSinceStartup - lastRealtime;
        lastRealtime = Time.realtimeSinceStartup;
        return time;
    }
	// Update is called once per frame
	void Update ()
    {
        float time = getRealDeltaTime();
        elapsed += time;
        if (elapsed > 0.1f)
        {
            transform.LookAt(target);
            elapsed = 0;
        }
	}
    void OnBecameVisible()
    {
        enabled = true;
    }
    void OnBecameInvisible()
    {
        enabled = false;
    }
}
