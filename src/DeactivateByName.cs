/*
 * Each time this component is enabled, it finds one scene object by name and deactivates it; an
 * empty name does nothing.
 */
using UnityEngine;

public class DeactivateByName : MonoBehaviour {

    public string searchName = string.Empty;
	void OnEnable () {
        if (!string.IsNullOrEmpty(searchName))
        {
            GameObject go = GameObject.Find(searchName);
            if (go)
            {
                go.SetActive(false);
            }
        }
	}
}
