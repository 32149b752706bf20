/*
 * When a collider with a fixed name (compared case-insensitively) enters this trigger, activates
 * every listed object, then deactivates them all after duration seconds.
 */
using UnityEngine;

public class EnableByTrigger : MonoBehaviour {
    public GameObject[] gos;
    public float duration = 3.0f;

    // Use this for initialization
    void Start () {
	
	}

    public void OnTriggerEnter(Collider collision)
    {
        if (!collision.name.ToLower().Equals("carcolider"))
            return;

        foreach(GameObject go in gos)
        {
            go.SetActive(true);
        }
        // Each entry schedules another disable; earlier scheduled ones still run.
        Invoke("DisableAfter", duration);
    }

    void DisableAfter()
    {
        foreach (GameObject go in gos)
        {
            go.SetActive(false);
        }
    }
}
