/*
 * Logs the team whenever a car enters this trigger, finding the car two parents above the touching
 * collider through its NetworkRigidbody.
 */
using UnityEngine;

public class FootballEntrance : MonoBehaviour
{
    /// <summary>
    /// Read only for the log message.
    /// </summary>
    public FootballTeam Team;
    


	// Use this for initialization
	void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update()
    {
	
	}


    void OnTriggerEnter(Collider other)
    {

        if (other.collider.transform.parent == null)
            return;
        var start = other.collider.transform.parent.parent;
        if (start == null)
            return;

        NetworkRigidbody n = start.GetComponent<NetworkRigidbody>();
        if (n == null)
            return;

        Debug.Log("Car touched " + Team);
    }

}
