using UnityEngine;

/// <summary>
/// Generates LongPress events
/// </summary>
[AddComponentMenu("FingerGestures/Toolbox/LongPress")]
public class TBLongPress : TBComponent
{
    /// <summary>
    /// Event triggered when one or more finger have been down for a specified amount of time.
    /// </summary>
    public event EventHandler<TBLongPress> OnLongPress;

    /// <summary>
    /// The message to send on each long press event.
    /// </summary>
    public Message message = new Message("OnLongPress");

    /// <summary>
    /// Raise a long press event.
    /// </summary>
    /// <param name="fingerIndex">Index of the finger triggering the long press.</param>
    /// <param name="fingerPos">Current position of the finger.</param>
    /// <returns>Always true (an event was raised).</returns>
    public bool RaiseLongPress( int fingerIndex, Vector2 fingerPos )
    {
        // Store the finger data before notifying, so event handlers and message receivers can read
        // it from this component.
        FingerIndex = fingerIndex;
        FingerPos = fingerPos;

        // fire event
        if( OnLongPress != null )
            OnLongPress( this );

        // send SendMessage notification
        Send( message );

        // There is no failure path; the result is true after every call.
        return true;
    }
}
