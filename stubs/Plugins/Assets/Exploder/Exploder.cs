// Stand-in for the Exploder asset's Exploder component: holds its radius and explosion duration.
using UnityEngine;

public class Exploder : MonoBehaviour
{
    public float radius = 10f;
    public float explodeDuration = 2f;
}
