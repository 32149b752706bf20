/*
 * Forwards drag and scroll events on this object to a SupportChatView, zeroing one axis of each
 * drag when dragDir is Horizontal or Vertical. Awake resolves the view from the serialized
 * target's object, adding the component there if it is absent, or else from the nearest parent.
 * Press events are not forwarded.
 */
using UnityEngine;

/// <summary>
/// Simple script that, when added to a panel, will drag the parent scroll view's contents.
/// </summary>

[ExecuteInEditMode]
public class UIDragChat : IgnoreTimeScale
{
	public SupportChatView draggableCamera;

	[HideInInspector][SerializeField] private Component target;
	
	public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;
	
	void Awake ()
	{
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<SupportChatView>();

				if (draggableCamera == null)
				{
					draggableCamera = target.gameObject.AddComponent<SupportChatView>();
				}
			}
			// Cleared so the target lookup runs only once.
			target = null;
		}
		else if (draggableCamera == null)
		{
			draggableCamera = NGUITools.FindInParents<SupportChatView>(gameObject);
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggableCamera != null) 
		{
				switch (dragDir)
				{
				case UIGridSelected.Alighnment.Horizontal:
					delta.y = 0;
					break;
				case UIGridSelected.Alighnment.Vertical:
					delta.x = 0;
					break;
				}
		
			draggableCamera.Drag(delta);
		}
	}
	
	void OnScroll (float delta)
	{
		if (enabled && gameObject.active && draggableCamera != null) draggableCamera.Scroll(delta);
	}
}
