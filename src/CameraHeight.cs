/*
 * Holds a height value set in the inspector; the component has no runtime behavior of its own.
 */
using UnityEngine;

public class CameraHeight : MonoBehaviour {

    public float height;

    void Start()
    {
    }
}
