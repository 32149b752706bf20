/*
 * Forwards touch input on a news panel to its label and holds off camera rotation while a gesture
 * that began on the panel continues. Awake finds the label, OnEnable and OnDisable pair the
 * FingerGestures subscriptions, and the finger-down handler records in mouseDown whether the touch
 * began on this object, which gates the swipe and drag handlers. Each gesture handler returns at
 * once while a DirectorGarage instance exists.
 */
using UnityEngine;

public class NewsBackground : MonoBehaviour
{
    public UILabelNews newsLabel;

    /// <summary>
    /// Reset on every finger-down; true only when the touch began while this object was hovered or
    /// selected in UICamera.
    /// </summary>
    bool mouseDown = false;

    void Awake()
    {
        if (newsLabel == null)
        {
            // Falls back to the first UILabelNews found in the scene when none is assigned in the
            // inspector.
            newsLabel = FindObjectOfType(typeof(UILabelNews)) as UILabelNews;
        }
    }

    void OnPress(bool isPressed)
    {
        if (newsLabel)
        {
            newsLabel.OnPress(isPressed);
        }
    }

    void OnEnable()
    {
        FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwip;
        FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
        FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
    }
    void OnDisable()
    {
        // Removes exactly the handlers added in OnEnable, so a disabled panel receives no gesture
        // callbacks.
        FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwip;
        FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
        FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
    }
    void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if (DirectorGarage.instance != null) return;

        if (gameObject != UICamera.hoveredObject && gameObject != UICamera.selectedObject)
        {
            mouseDown = false;
        }
        else
        {
            mouseDown = true;
        }

        if (mouseDown)
        {
            // Each qualifying gesture event sets DisableRotating back to 0.2, so the value keeps
            // being renewed while the gesture lasts.
            CameraRotate.instance.DisableRotating = 0.2f;
        }
    }

    void FingerGestures_OnFingerSwip(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        if (DirectorGarage.instance != null) return;
        if (mouseDown == false) return;

        // Left swipes become negative so the sign carries the direction; a left swipe at velocity
        // 300 reaches the label as -3.
        if (direction == FingerGestures.SwipeDirection.Left)
        {
            velocity = -velocity;
        }

        if (newsLabel)
        {
            newsLabel.OnSwipe(velocity / 100f);
        }

        CameraRotate.instance.DisableRotating = 0.2f;
    }


    void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 startPos, Vector2 delta)
    {
        if (DirectorGarage.instance != null) return;
        if (mouseDown == false) return;
           
        CameraRotate.instance.DisableRotating = 0.2f;
    }

}
