/*
 * Draws a line between each consecutive pair of waypoints taken from the AIDriverController on
 * this object, in edit mode and, when show is set, during play.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ShowWayLines : MonoBehaviour {

    public bool show;

    public Color color = Color.magenta;

    AIDriverController aiDriverController;

    public void OnDrawGizmos() {
        if (Application.isPlaying == true && show == false)
            return;

        aiDriverController = gameObject.GetComponent<AIDriverController>() as AIDriverController;
        List<Transform> waypoints = aiDriverController.waypoints;

        var positionNow = Vector3.zero;
        foreach (Transform waypoint in waypoints) {
            // A zero vector stands for "no previous point", so the first waypoint only seeds
            // positionNow; a waypoint at the world origin is handled the same way.
            if (positionNow != Vector3.zero) {
                Debug.DrawLine(positionNow, waypoint.position, color);
            }
            positionNow = waypoint.position;
        }
    }
}
