/*
 * Whenever this component is enabled, activates every non-null GameObject in the assigned array; a
 * null or empty array does nothing.
 */
using UnityEngine;

public class ActivateGameObjects : MonoBehaviour {
    public GameObject[] gameObjects;

    void OnEnable()
    {
        if (gameObjects != null && gameObjects.Length > 0)
        {
            foreach (GameObject go in gameObjects)
            {
                if (go)
                {
                    go.SetActive(true);
                }
            }
        }
    }
}
