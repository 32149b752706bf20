/*
 * While onFire, places a flame each time this object has moved more than creationDist from the
 * last recorded point. All flames go through one lazily created BackedSkinnedFlame.
 */
using UnityEngine;

public class ObjectFlameCreator : MonoBehaviour {

    public bool onFire = false;
    public BackedSkinnedFlame instance;
    public  CarWheel carWheel;
    public float creationDist = 1f;
    Vector3 lastOnFirePos = Vector3.zero;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
        if (!onFire)
            return;
        if (Vector3.Distance(transform.position, lastOnFirePos) > creationDist)
        {
            // The zero start value means no point has been recorded yet, so the first move only
            // records one.
            if (lastOnFirePos != Vector3.zero)
            {
                if (instance == null)
                    instance = BackedSkinnedFlame.CreateInstance();
                Vector3 firePos = transform.position;
                // Drops the flame below this object's position: a radius of 0.4 and a
                // suspensionDistance of 0.2 give (0.4 + 0.1) * 0.5 = 0.25 down.
                Vector3 wheelY = Vector3.down * (carWheel.getWheelCollider().radius + carWheel.getWheelCollider().suspensionDistance * 0.5f) * 0.5f;
                instance.FireItUp(firePos + wheelY);
            }
            lastOnFirePos = transform.position;
        }
	}
}
