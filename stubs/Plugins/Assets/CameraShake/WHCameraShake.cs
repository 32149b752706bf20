// Stand-in for the camera-shake asset of unknown origin (WHCameraShake, WHCameraRandomShaker): shakes have no effect here.
using UnityEngine;

public class WHCameraShake : MonoBehaviour { }

public class WHCameraRandomShaker : MonoBehaviour
{
    public void doRandomShake() { }
}
