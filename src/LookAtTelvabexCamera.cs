/*
 * Turns this object toward a camera every frame and switches itself off while its renderer is
 * invisible. When no camera is assigned, it finds one by telvabexCameraName.
 */
using UnityEngine;

public class LookAtTelvabexCamera : MonoBehaviour
{
    public Transform targetCamera;
    public string telvabexCameraName = "MainCamera";
    // Use this for initialization
    private void Start()
    {
        if (targetCamera == null)
        {
            // If no object has that name, targetCamera stays null and Update does nothing.
            GameObject targetCameraGO = GameObject.Find(telvabexCameraName);
            if (targetCameraGO)
                targetCamera = targetCameraGO.transform;
        }
    }
    void Update()
    {
        if (targetCamera)
            transform.LookAt(targetCamera);
    }

    void OnBecameVisible()
    {
        enabled = true;
    }
    void OnBecameInvisible()
    {
        enabled = false;
    }
}
