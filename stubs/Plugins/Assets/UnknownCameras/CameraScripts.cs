// Stand-in for two camera scripts of unknown origin (DistortionMobileCamera, ReflectionCamera): hold the camera they are given.
using UnityEngine;

public class DistortionMobileCamera : MonoBehaviour
{
    public Camera mainCamera;
}

public class ReflectionCamera : MonoBehaviour
{
    public Camera currentCamera;
}
