using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    // Use this for initialization
    void Start () {
        // Keeps this object and its children alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}
