// Stand-in for the camera-shake asset of unknown origin (WHCameraShake, WHCameraRandomShaker): counts the shakes asked for.
using UnityEngine;

public class WHCameraShake : MonoBehaviour { }

public class WHCameraRandomShaker : MonoBehaviour
{
    public int shakes;

    public void doRandomShake() { shakes++; }
}
