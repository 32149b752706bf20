/*
 * Only while editing, draws a small wire sphere on this object when its parent's driver component
 * has obstacle avoidance on: green for an AIDriver, cyan for an AIDriverController.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ViewPointBehaviour : MonoBehaviour {

    private AIDriver aiDriver;
    private AIDriverController aiDriverController;

    /// <summary>
    /// Implement this OnDrawGizmos if you want to draw gizmos that are also
    /// pickable and always drawn.
    /// </summary>
    public void OnDrawGizmos()
    {
        // During play nothing is drawn.
        if (Application.isPlaying == true)
            return;

        var parent = gameObject.transform.parent;

        aiDriver = parent.GetComponent<AIDriver>();
        if (aiDriver != null) {
            if (aiDriver.useObstacleAvoidance == true) {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(gameObject.transform.position, 0.1f);
            }
            // When the parent has an AIDriver, the AIDriverController check is skipped even if
            // avoidance is off.
            return;
        }

        aiDriverController = parent.GetComponent<AIDriverController>();
        if (aiDriverController != null && aiDriverController.useObstacleAvoidance == true) {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(gameObject.transform.position, 0.1f);
            return;
        }
    }
}
