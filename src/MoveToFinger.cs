/*
 * Moves this object to the world point under each new finger press. It keeps the object's current
 * z distance from the main camera.
 */
using UnityEngine;

public class MoveToFinger : MonoBehaviour
{
    private void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
    }

    private void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
    }

    private void OnFingerDown( int fingerIndex, Vector2 fingerPos )
    {
        transform.position = GetWorldPos(fingerPos);
    }

    private Vector3 GetWorldPos( Vector2 screenPos )
    {
        Camera cam = Camera.main;

        // For example, object z 0 and camera z -10 give depth 10.
        return cam.ScreenToWorldPoint( new Vector3( screenPos.x, screenPos.y, Mathf.Abs( transform.position.z - cam.transform.position.z ) ) );
    }
}
