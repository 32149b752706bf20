/*
 * When the player's car (Cars[0]) touches this trigger, it tells the linked RaceManager that the
 * car has entered; other colliders are ignored.
 */
using UnityEngine;

public class RaceEnterTrigger : MonoBehaviour
{
    [HideInInspector]
    public RaceManager rm;

    // Use this for initialization
    void Start()
    {

    }

    public void OnTriggerEnter(Collider collision)
    {
        CarControl carController = utiles.GetComponetInParent<CarControl>(collision.transform);

        // rm is set by RaceManager.Start, so hits before then are dropped.
        if (rm != null && rm.carMain && (rm.carMain.Cars[0] == carController))
        {
            rm.Enter();
        }
    }
}
