/*
 * Triggers a random camera shake on each left mouse press, using the assigned shaker or else one
 * found on the same object.
 */
using UnityEngine;

public class tst0 : MonoBehaviour
{

    public WHCameraRandomShaker randomShaker;

    void Start()
    {
        if (randomShaker == null)
            randomShaker = GetComponent<WHCameraRandomShaker>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            randomShaker.doRandomShake();
        }
    }
}
