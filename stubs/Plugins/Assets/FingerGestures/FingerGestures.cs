// Stand-in for FingerGestures: the touches list and the static gesture events, raised by the host through the Raise* methods (nothing fires while the component is disabled).
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum FingerPhase { None, Begin, Moving, Stationary }

    public enum SwipeDirection { Right, Left, Up, Down, RIGHT = Right, LEFT = Left }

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

    public static void RaiseFingerDown(int finger, Vector2 pos) { if (!Off && OnFingerDown != null) OnFingerDown(finger, pos); }
    public static void RaiseFingerUp(int finger, Vector2 pos, float timeHeldDown) { if (!Off && OnFingerUp != null) OnFingerUp(finger, pos, timeHeldDown); }
    public static void RaiseFingerTap(int finger, Vector2 pos) { if (!Off && OnFingerTap != null) OnFingerTap(finger, pos); }
    public static void RaiseFingerSwipe(int finger, Vector2 startPos, SwipeDirection direction, float velocity) { if (!Off && OnFingerSwipe != null) OnFingerSwipe(finger, startPos, direction, velocity); }
    public static void RaiseFingerDragBegin(int finger, Vector2 pos, Vector2 startPos) { if (!Off && OnFingerDragBegin != null) OnFingerDragBegin(finger, pos, startPos); }
    public static void RaiseFingerDragMove(int finger, Vector2 pos, Vector2 delta) { if (!Off && OnFingerDragMove != null) OnFingerDragMove(finger, pos, delta); }
    public static void RaiseFingerDragEnd(int finger, Vector2 pos) { if (!Off && OnFingerDragEnd != null) OnFingerDragEnd(finger, pos); }
    public static void RaiseFingerMoveBegin(int finger, Vector2 pos) { if (!Off && OnFingerMoveBegin != null) OnFingerMoveBegin(finger, pos); }
    public static void RaiseFingerMove(int finger, Vector2 pos) { if (!Off && OnFingerMove != null) OnFingerMove(finger, pos); }
    public static void RaiseFingerMoveEnd(int finger, Vector2 pos) { if (!Off && OnFingerMoveEnd != null) OnFingerMoveEnd(finger, pos); }
}
