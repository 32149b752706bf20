/*
 * Sets the scene's motion blur strength from the racing system's car speed. It disables itself at
 * start if either object can't be found.
 */
using UnityEngine;

public class CarMotionBlur : MonoBehaviour {

    RacingSystem system;
    MotionBlur blur;

    // Use this for initialization
    void Start() {
        system = (RacingSystem)FindObjectOfType(typeof(RacingSystem));
        if (system == null) {
            Debug.Log("Car system is null");
            this.enabled = false;
        }
        blur = (MotionBlur)FindObjectOfType(typeof(MotionBlur));
        if (blur == null) {
            Debug.Log("Blur is null");
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update() {
        float speed = system.carSpeed;
        // Speed 0 gives 0.5 and speed 180 gives 0.7, rising in a straight line.
        float amount = ( speed / 180.0f * 0.2f ) + 0.5f; 

        if (blur != null) {
            blur.blurAmount = amount;
        }
    }
}
