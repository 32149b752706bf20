/*
 * Forwards press, drag and scroll events on this object to a UIDraggableCamera, with drags clipped
 * to one axis by dragDir. Awake resolves the camera from the serialized target's object, adding
 * the component there if it is absent, or else from the nearest parent. While the camera's
 * fadeEnabled is set, Update sets every widget's alpha2 from its planar distance to the camera.
 */
using UnityEngine;

/// <summary>
/// Simple script that, when added to a panel, will drag the parent scroll view's contents.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Drag Camera")]
public class UIDragCamera : IgnoreTimeScale
{
	public UIDraggableCamera draggableCamera;

	[HideInInspector][SerializeField] private Component target;
	
	public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;
	
	void Awake ()
	{
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<UIDraggableCamera>();

				if (draggableCamera == null)
				{
					draggableCamera = target.gameObject.AddComponent<UIDraggableCamera>();
				}
			}
			// Clearing target makes this hand-off happen only once.
			target = null;
		}
		else if (draggableCamera == null)
		{
			draggableCamera = NGUITools.FindInParents<UIDraggableCamera>(gameObject);
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled && gameObject.active && draggableCamera != null) draggableCamera.Press(isPressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggableCamera != null) 
		{
				// Horizontal zeroes y and Vertical zeroes x, so (5, 3) becomes (5, 0) or (0, 3);
				// Both passes delta unchanged.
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
	
	/// <summary>
	/// Update the alpha of all the widgets
	/// </summary>
	
	void Update()
	{
		if (enabled && gameObject.active && draggableCamera != null && draggableCamera.fadeEnabled)
		{
			Vector3 distance = (transform.position - draggableCamera.transform.position);
			distance.z = 0f;
			// With z dropped, distance 0 gives 1.5, distance 0.5 gives 0.9, and distance 1 or more
			// gives 0.3.
			float newAlpha = 0.3f + (1f - Mathf.Min(1f, distance.magnitude)) * 1.2f;
			
			UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
			foreach(UIWidget w in widgets)
				w.alpha2 = newAlpha;
		}
	}
}
