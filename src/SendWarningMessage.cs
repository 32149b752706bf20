/*
 * Warning dialog: the send button's action is routed to OnSendClicked here, which passes the
 * message text to OnDone.
 */
using System;
using UnityEngine;

public class SendWarningMessage : MonoBehaviour {
    public UIInput messageInput;

    public MessageButton sendButton;
    public MessageButton cancelButton;
    internal Action<string> OnDone;

    void Start() {
        sendButton.Receiver = gameObject;
        sendButton.Action = "OnSendClicked";
        // Starts the input with its label's current text.
        messageInput.text = messageInput.GetComponent<UILabel>().text;
    }

    private void OnSendClicked() {
        if (OnDone != null) {
            OnDone(messageInput.text);
        }
    }
}
