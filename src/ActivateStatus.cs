/*
 * Mirrors this component's enabled state onto every object in gos: enabling it activates them, and
 * disabling it deactivates them.
 */
using UnityEngine;

public class ActivateStatus : MonoBehaviour
{

    public GameObject[] gos;

    void OnEnable ()
    {
        foreach (GameObject go in gos) {
            go.SetActive (true);
        }
    }

    void OnDisable ()
    {
        foreach (GameObject go in gos) {
            go.SetActive (false);
        }
    }
    
}
