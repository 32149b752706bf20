/*
 * Ban dialog: Start routes the send button to OnSendClicked, which reports the message and a
 * whole-number period to OnDone.
 */
using System;
using UnityEngine;

public class PrivateBanMessage : MonoBehaviour {
    public UIInput messageInput;
    public UIInput periodInput;

    public MessageButton sendButton;
    public MessageButton cancelButton;
    internal Action<string, int> OnDone;

    void Start() {
        sendButton.Receiver = gameObject;
        sendButton.Action = "OnSendClicked";
        // Copies each label's initial text into its UIInput so the inputs start with that text.
        periodInput.text = periodInput.GetComponent<UILabel>().text;
        messageInput.text = messageInput.GetComponent<UILabel>().text;
    }

    private void OnSendClicked() {
        if (OnDone != null) {
            int period = 10;
            // Surrounding spaces are trimmed, so " 30 " gives 30. Text such as "abc" fails, shows
            // a red notice for 3 seconds, and OnDone is not called.
            if (Int32.TryParse(periodInput.text.Trim(), out period)) {
                OnDone(messageInput.text, period);
            }
            else {
                GuiManager.ShowCustomLabelMessage("period is wrong format", Color.red, 3);
            }
        }
    }
}
