/*
 * When the player's car hits this trigger, it reports the exit to the linked RaceManager so the
 * run can finish or cancel.
 */
using UnityEngine;

public class RaceExitTrigger : MonoBehaviour
{
    [HideInInspector]
    public RaceManager rm;

    public void OnTriggerEnter(Collider collision)
    {
        CarControl carController = utiles.GetComponetInParent<CarControl>(collision.transform);

        if (rm != null && rm.carMain && (rm.carMain.Cars[0] == carController))
        {
            rm.Exit();
        }
    }
}
