/*
 * At Awake, it deactivates its own object when the string PlayerPrefsWrapper returns for key
 * equals disableAt, and logs that as an error.
 */
using UnityEngine;

public class DisableWhenPrefs : MonoBehaviour {
    public string key;
    public string disableAt;
    void Awake()
    {
        string keyValue = PlayerPrefsWrapper.GetString(key);
        if (keyValue == disableAt)
        {
            gameObject.SetActive(false);
            Debug.LogError("Disable ======================= " + key + " : " + disableAt, gameObject);
        }
    }
}
