/*
 * Forwards drag and scroll events from this object to a BetterList, which Awake resolves from a
 * serialized target or from the parent chain. OnDrag limits the delta to one axis according to
 * dragDir before passing it on. Press and drag also keep CameraRotate.DisableRotating at no less
 * than 0.2 on press and 0.1 while dragging. CameraRotate.instance is used for this, or a scene
 * search if that is null.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to one of the Grid's children will make it draggable by drag-scrolling.
/// </summary>

[ExecuteInEditMode]
public class BetterListDragView : IgnoreTimeScale
{
    [SerializeField]
    [HideInInspector]
    private Component target;

    public BetterList draggableCamera;
	public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;
	
	void Awake ()
	{
		// A serialized target takes priority: its BetterList is reused or added, and then target
		// is cleared so this branch runs only once.
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<BetterList>();
				
				if (draggableCamera == null)
				{
					draggableCamera = target.gameObject.AddComponent<BetterList>();
				}
			}
			
			target = null;
		}
		else if (draggableCamera == null)
		{
			// Without a target, the nearest BetterList among this object's parents is used. If
			// none is found, draggableCamera stays null and drag and scroll are ignored.
			draggableCamera = NGUITools.FindInParents<BetterList>(gameObject);
		}
	}
	
	void OnPress (bool pressed)
	{
		if (pressed)
		{
            CameraRotate camera_rotate = CameraRotate.instance;
            if (camera_rotate == null)
            {
                camera_rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;   
            }
            if (camera_rotate == null) return;
            if (camera_rotate.DisableRotating < 0.2f) camera_rotate.DisableRotating = 0.2f;
        }
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggableCamera != null)
		{
			// Only Horiziontal and Vertical zero an axis, and Both passes the delta unchanged. For
			// example, (5, 3) with Horiziontal becomes (5, 0).
			if (dragDir == UIGridSelected.Alighnment.Horiziontal)
			{
				delta.y = 0f;
			}
			else if (dragDir == UIGridSelected.Alighnment.Vertical)
			{
				delta.x = 0f;
			}
			draggableCamera.Drag(delta);
		}
        // This runs even when the drag was not forwarded, so each drag raises the floor whenever a
        // CameraRotate exists.
        CameraRotate camera_rotate = CameraRotate.instance;
        if (camera_rotate == null)
        {
            camera_rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (camera_rotate == null) return;
        if (camera_rotate.DisableRotating < 0.1f) camera_rotate.DisableRotating = 0.1f;
    }

	void OnScroll (float delta)
	{
		if (enabled && gameObject.active && draggableCamera != null)
			draggableCamera.Scroll(delta);
	}
}
