/*
 * Dialog button that may save a "don't ask again" value and forward its action to a receiver by
 * name. Unless the owning Message opts out, it then destroys that Message's object.
 */
using UnityEngine;

public class MessageButton : MonoBehaviour {
    public Message Owner;
    [HideInInspector] public GameObject Receiver;
    [HideInInspector] public string Action;

    void Start() {
    }

    /// <summary>
    /// The save and the forwarding run only when isPressed is true. The destroy check below runs on
    /// every call, whether pressed or released.
    /// </summary>
    public void OnPress(bool isPressed) {
        if (isPressed) {
            SaveDontAskAgainValue sv = transform.GetComponent<SaveDontAskAgainValue>();
            if (sv) {
                sv.Save();
            }

            if (Receiver != null) {
                // When the dialog has inputs, the text of the first input is passed as the single
                // argument.
                if (Owner.Inputs.Count > 0) {
                    Debug.Log("Calling " + Action + " of Object " + Receiver + " with parameter  " + Owner.Inputs[0].Text);
                    Receiver.SendMessage(Action, Owner.Inputs[0].Text);
                }
                else {
                    Debug.Log("Calling " + Action + " of Object " + Receiver);
                    Receiver.SendMessage(Action);
                }
            }
        }

        if (Owner != null && Owner.gameObject != null && !Owner.DontDestroyOnButtonClick)
            Destroy(Owner.gameObject);
    }
}
