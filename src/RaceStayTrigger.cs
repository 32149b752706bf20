/*
 * Marks the middle zone of a race. Each collider is resolved to its CarControl once and the result
 * is cached. When the player's car enters, the zone tells RaceManager that the run has started.
 * Any car that enters also gets a copy of the Effect object attached to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceStayTrigger : MonoBehaviour
{
    [HideInInspector]
    public RaceManager rm;

    public bool hasEnteredStay;

    //Dune
    public Transform dunesGravityDir;
    public float dunesPowerDot;
    public float dunesPowerDist;
    public float DunesDrag = 100;
    public float dunesGravityPower = 10;
    public float dunesPowerRange = 200;
    public GameObject Effect;

    /// <summary>
    /// Null results are cached too, so a collider without a CarControl is not searched again.
    /// </summary>
    private Dictionary<Collider, CarControl> cachedParents = new Dictionary<Collider, CarControl>();

    // Use this for initialization
    void Start()
    {
        // When no direction transform is assigned, this object's own transform is used.
        if (dunesGravityDir == null)
        {
            dunesGravityDir = transform;
        }
    }

    public void OnTriggerEnter(Collider collision)
    {
        CarControl carController;

        if (cachedParents.TryGetValue(collision, out carController))
        {
        }
        else
        {
            carController = utiles.GetComponetInParent<CarControl>(collision.transform);
            cachedParents[collision] = carController;
        }

        // This applies to every car, not just the player's, and adds a new "CarSand" child on each
        // entry.
        if (carController != null && Effect != null)
        {
            GameObject obj = (GameObject)Instantiate(Effect);
            obj.name = "CarSand";
            obj.transform.parent = carController.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }

        // A car that is not the player's still gets the effect but does not affect the race.
        if (rm != null && rm.carMain && (rm.carMain.Cars[0] == carController))
        {
            rm.StayEnter();
        }
    }

    /// <summary>
    /// Sets hasEnteredStay on every physics step that any collider spends inside, and fills the
    /// parent cache.
    /// </summary>
    public void OnTriggerStay(Collider collision)
    {
        hasEnteredStay = true;

        CarControl carController;
        if (cachedParents.TryGetValue(collision, out carController))
        {
        }
        else
        {
            carController = utiles.GetComponetInParent<CarControl>(collision.transform);
            cachedParents[collision] = carController;
        }

        if (carController != null)
        {
            DuneClimb duneclimb = carController.gameObject.GetComponent<DuneClimb>();
        }
    }
}
