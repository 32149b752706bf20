/*
 * Forwards drag and scroll events to a ChatView that Awake finds from a serialized target or from
 * the parents. On press or drag it raises CameraRotate.DisableRotating to a small floor.
 */
using UnityEngine;

/// <summary>
/// This script, when attached to a UIPanel, will make it draggable.
/// </summary>

[ExecuteInEditMode]
public class UIDragChatView : IgnoreTimeScale
{
	static UIDragChatView _instance;
	
	/// <summary>
	/// Scene view component that will be dragged.
	/// </summary>
	
	public ChatView draggableCamera;
	
	/// <summary>
	/// Awake takes or adds a ChatView from this object, then clears it.
	/// </summary>
	[HideInInspector][SerializeField] Component target;
	
	[HideInInspector]
	public GameObject OnClickedEventObject;
	
	/// <summary>
	/// Caches the first UIDragChatView found in the scene, and searches again while none is cached
	/// or the cached one has been destroyed.
	/// </summary>
	public static UIDragChatView instance {get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(UIDragChatView)) as UIDragChatView;
			}
			return _instance;
		}
	}

	[HideInInspector]
	public bool enableDrag = true;
	
	public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;
	
	void Awake ()
	{
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<ChatView>();

				if (draggableCamera == null)
				{
					draggableCamera = target.gameObject.AddComponent<ChatView>();
				}
			}
			target = null;
		}
		else if (draggableCamera == null)
		{
			draggableCamera = NGUITools.FindInParents<ChatView>(gameObject);
		}
	}
	
	void OnPress(bool pressed){ 
		if (pressed) {
			CameraRotate rotate = CameraRotate.instance;
			if (rotate == null) {
				rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
			}
			if (rotate != null) {
				// Only raises the value, so a longer suspension that is already set, such as the
				// 1000 from LoadPrefab, is kept.
				if (rotate.DisableRotating < 0.2f) {
					rotate.DisableRotating = 0.2f;
				}
			}
			
			
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		CameraRotate rotate = CameraRotate.instance;
		if (rotate == null) {
			rotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		}
		
		if (rotate != null && rotate.DisableRotating < 0.1f) {
			rotate.DisableRotating = 0.1f;
		}
		// Rotation is suspended even when dragging is disabled.
		if(!enableDrag) return;

		if (enabled && gameObject.active && draggableCamera != null) {
			// Zeroes the locked axis: with Horizontal, a delta of (5, 3) is sent as (5, 0).
			if (dragDir == UIGridSelected.Alighnment.Horizontal) {
				delta.y = 0;
			} else if (dragDir == UIGridSelected.Alighnment.Vertical) {
				delta.x = 0;
			}
			draggableCamera.Drag (delta);
		}
	}
	
	void OnScroll (float delta) 
	{
		if (enabled && gameObject.active && draggableCamera != null)
			draggableCamera.Scroll(delta);
	}
}
