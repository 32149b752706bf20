/*
 * Wraps a UILabel's text and finds the label lazily, so Text works even before Start has run.
 */
using UnityEngine;

public class MessageCaption : MonoBehaviour {
    private UILabel label;

    public string Text {
        get {
            if (label == null) label = GetComponent<UILabel>();
            return label.text;
        }
        set {
            if (label == null) label = GetComponent<UILabel>();
            label.text = value;
        }
    }

    void Start() {
        if (label == null) label = GetComponent<UILabel>();
    }
}
