/*
 * On Start, logs an error and destroys its own game object, so it never stays in a scene.
 */
using UnityEngine;

public class SuitButton : MonoBehaviour
{
	CameraRotate r;
	DriverCustomizer customizer;
	
	
	// Use this for initialization
    void Start()
    {
        Debug.LogError("Is this used ---------------------");
        Destroy(gameObject);
    }
    
}
