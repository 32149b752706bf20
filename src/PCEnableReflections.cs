/*
 * Deactivates its own GameObject as soon as the object is enabled.
 */
using UnityEngine;

public class PCEnableReflections : MonoBehaviour
{
    private void OnEnable()
    {
        transform.gameObject.SetActive(false);
    }
}
