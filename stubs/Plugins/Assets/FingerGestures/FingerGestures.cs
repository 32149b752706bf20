// Stand-in for FingerGestures: the touches list and the static gesture events, raised by the host through the Raise* methods (nothing fires while the component is disabled).
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum FingerPhase { None, Moving }

    public enum SwipeDirection { Right, Left, RIGHT = Right, LEFT = Left }

    public class Finger
    {
        public FingerPhase Phase;
        public Vector2 Position, PreviousPosition;
        public Vector2 DeltaPosition => Position - PreviousPosition;
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerTapEventHandler OnFingerTap;
    public static event FingerSwipeEventHandler OnFingerSwipe;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;
    public static event FingerMoveEventHandler OnFingerMoveBegin, OnFingerMove, OnFingerMoveEnd;

    public static FingerGestures Instance { get; private set; }

    // The fingers on the screen; the host fills it.
    public static List<Finger> Touches { get; } = new List<Finger>();

    void Awake() { Instance = this; }

    static bool Off => Instance != null && !Instance.enabled;

    public static void RaiseFingerDragBegin(int finger, Vector2 pos, Vector2 startPos) { if (!Off && OnFingerDragBegin != null) OnFingerDragBegin(finger, pos, startPos); }
    public static void RaiseFingerDragMove(int finger, Vector2 pos, Vector2 delta) { if (!Off && OnFingerDragMove != null) OnFingerDragMove(finger, pos, delta); }
    public static void RaiseFingerDragEnd(int finger, Vector2 pos) { if (!Off && OnFingerDragEnd != null) OnFingerDragEnd(finger, pos); }
}
