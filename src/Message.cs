/*
 * Dialog root that holds its captions, buttons and inputs, and optionally destroys itself after a
 * countdown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Message : MonoBehaviour {
    /// <summary>
    /// -1 means never auto-delete; any other value is the seconds left.
    /// </summary>
    public float TimeToDelete = -1;
    public List<MessageCaption> Captions;
    public List<MessageButton> Buttons;
    public List<MessageInput> Inputs;
    public bool DontDestroyOnButtonClick;

    public void OnButtonClicked(int index) {
    }

    public void OnInputChanged(int index) {
        Debug.Log(index.ToString());
    }

    void Update() {
        // Example: starting at 2 with a 0.5 s frame, the value goes 1.5, 1, 0.5, 0, -0.5, and the
        // dialog is destroyed on the fifth frame.
        if (TimeToDelete != -1) {
            TimeToDelete -= Time.deltaTime;
            if (TimeToDelete < 0) {
                Destroy(gameObject);
            }
        }
    }
}
