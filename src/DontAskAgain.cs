/*
 * Mirrors a UICheckbox's checked state into dontAsk and, on Save, records it under key in a static
 * dictionary shared by every instance, overwriting any earlier value for that key.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UICheckbox))]
public class DontAskAgain : MonoBehaviour
{
    public string key;
    public bool dontAsk;
    private UICheckbox checkBox;

    public static Dictionary<string, bool> DontAskAgainList = new Dictionary<string, bool>();

    void Start()
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("RememberMe : Key must be required " + transform.root.name);
            // Without a key, checkBox stays unset and dontAsk keeps its inspector value.
            return;
        }
        checkBox = GetComponent<UICheckbox>();
        dontAsk = checkBox.isChecked;
    }

    void OnCheckBoxClicked(bool isChecked)
    {
        dontAsk = isChecked;
    }

    public void Save()
    {
        if (DontAskAgainList.ContainsKey(key) == false)
        {
            DontAskAgainList.Add(key, dontAsk);
        }
        else
        {
            DontAskAgainList[key] = dontAsk;
        }
    }
}
