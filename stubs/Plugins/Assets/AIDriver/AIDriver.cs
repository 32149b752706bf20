// Stand-in for the AI Driver asset (AIDriver, AIDriverController): hold the waypoints and the obstacle-avoidance switch.
using System.Collections.Generic;
using UnityEngine;

public class AIDriver : MonoBehaviour
{
    public bool useObstacleAvoidance;
}

public class AIDriverController : MonoBehaviour
{
    public List<Transform> waypoints = new List<Transform>();
    public bool useObstacleAvoidance;

    public void SwitchOaMode(bool useOa) { useObstacleAvoidance = useOa; }
}
