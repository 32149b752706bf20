// Stand-in for FingerGestures' Toolbox base (TBComponent with its Message and EventHandler) and the samples' SampleUI.
using System;
using UnityEngine;

public class TBComponent : MonoBehaviour
{
    public delegate void EventHandler<T>(T source) where T : TBComponent;

    [Serializable]
    public class Message
    {
        public bool enabled = true;
        public string methodName;
        public GameObject target;

        public Message(string methodName) { this.methodName = methodName; }
    }

    public int FingerIndex { get; protected set; }
    public Vector2 FingerPos { get; protected set; }

    // Sends the message, with this component as argument, to its target (this object if none).
    protected bool Send(Message msg)
    {
        if (!enabled || !msg.enabled) return false;
        GameObject target = msg.target != null ? msg.target : gameObject;
        target.SendMessage(msg.methodName, this, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

public class SampleUI : MonoBehaviour
{
    public string helpText = string.Empty;
    public string StatusText { get; set; }
}
