/*
 * Forwards objects entering this trigger to the parent object's CheckCarSpeed. From the entering
 * collider, it climbs the hierarchy to the first object with a Rigidbody, so colliders on child
 * parts resolve to the body that moves. If no object up the chain has a Rigidbody, nothing is
 * sent.
 */
using UnityEngine;

public class SpeedCameraTrigger : MonoBehaviour {

    GameObject parent;
	// Use this for initialization
	void Start () {
        parent = transform.parent.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        GameObject temp = other.gameObject;
        while (temp.rigidbody == null && temp.transform.parent != null)
        {
            temp = temp.transform.parent.gameObject;
        }

        if(temp.rigidbody)
            parent.SendMessage("CheckCarSpeed", temp);
    }

    void OnTriggerExit(Collider other)
    {
        
    }
}
