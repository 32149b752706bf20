/*
 * Turns a collision between this hat and the first car in CarMain's list into a GameSession hat
 * hit, then destroys this component so it reports at most once.
 */
using UnityEngine;

public class HatTrigger : MonoBehaviour {

    CarMain carMain;
    public Transform SnowManBase;
    GameSession session;
	// Use this for initialization
	void Start () {
        carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
        // The snowman base is looked up as a sibling under the same parent; if none is found,
        // OnCollisionEnter ignores every collision.
        SnowManBase = transform.parent.FindChild("SnowManBase");
        session = GameSession.instance;
	}
    void OnCollisionEnter(Collision collision)
    {
        if (!collision.collider.enabled || SnowManBase == null)
            return;

        Debug.Log("Hat collided with " + collision);
        Transform pParent = collision.collider.transform.parent;
        if (pParent == null) return;
        // The car is looked for on the collider's grandparent, so both parent levels must exist.
        Transform pObj = pParent.parent;
        if (pObj == null) return;

        CarControl pCar = pObj.GetComponent<CarControl>();
        if (pCar != null && carMain != null && carMain.Cars[0] == pCar)
        {
            NetworkRigidbody rigidbody =  pObj.GetComponent<NetworkRigidbody>();
            session.hitHat(rigidbody);
            Destroy(this);
        }
    }
}
