using UnityEngine;

public class SwitchOAMode : MonoBehaviour {

    public bool switchUseOaTo = false; // false off, true on
    public string tagName = "Untagged";

    /// <summary>
    /// Sent when another object enters a trigger collider attached to this
    /// object.
    /// </summary>
    /// <param name="other">The other Collider involved in this collision.</param>
    void OnTriggerEnter(Collider other)
    {
        // Matching the root's tag lets a hit on any child collider count for the whole car.
        if(other.gameObject.transform.root.gameObject.tag == tagName) {
            var currentCar = other.gameObject.transform.root.gameObject;
            // Cars without a controller are ignored. Each entry re-applies the same setting.
            var ainController = (AIDriverController) currentCar.GetComponentInChildren<AIDriverController>();
            if (ainController != null) {
                ainController.SwitchOaMode(switchUseOaTo);
            }
        }
    }
}
