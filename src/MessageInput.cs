/*
 * Text field of a dialog. Text reads and writes the UILabel on the same object, and changes are
 * forwarded to a receiver by name.
 */
using UnityEngine;

public class MessageInput : MonoBehaviour {
    public Message Owner;
    [HideInInspector] public GameObject Receiver;
    [HideInInspector] public string Action;
    [HideInInspector] public string Text {
        get {
            if (label == null) label = gameObject.GetComponent<UILabel>();
            return label.text;
        }
        set {
            if (label == null) label = gameObject.GetComponent<UILabel>();
            label.text = value;
        }
    }
    private UILabel label;
    private UIInput input;


    void Start() {
        if (label == null) label = gameObject.GetComponent<UILabel>();
        if (input == null) input = gameObject.GetComponent<UIInput>();
    }

    /// <summary>
    /// The parameter hides the input field. The receiver gets this MessageInput, not the UIInput,
    /// and DontRequireReceiver stops Unity from logging an error if no method matches.
    /// </summary>
    void OnInputChanged(UIInput input) {
        Debug.Log("input changed to " + input.text);
        if (Receiver) {
            Receiver.SendMessage(Action, this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
