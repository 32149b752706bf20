/*
 * Forwards drag and scroll events on this object to a PhotonNetworkHostsFiller, with drags clipped
 * to one axis by dragDir. Awake resolves it once, from the serialized target's object, adding the
 * component if it is absent, or else from the nearest parent.
 */
using UnityEngine;

/// <summary>
/// Simple script that, when added to a panel, will drag the parent scroll view's contents.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Drag Camera")]
public class UIDragParent : IgnoreTimeScale
{
	public PhotonNetworkHostsFiller draggableCamera;

	[HideInInspector][SerializeField] private Component target;
	
	public UIGridSelected.Alighnment dragDir = UIGridSelected.Alighnment.Both;
	
	void Awake ()
	{
		if (target != null)
		{
			if (draggableCamera == null)
			{
				draggableCamera = target.GetComponent<PhotonNetworkHostsFiller>();

				if (draggableCamera == null)
				{
					draggableCamera = target.gameObject.AddComponent<PhotonNetworkHostsFiller>();
				}
			}
			target = null;
		}
		else if (draggableCamera == null)
		{
			draggableCamera = NGUITools.FindInParents<PhotonNetworkHostsFiller>(gameObject);
		}
	}


	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggableCamera != null) 
		{
				// Horizontal zeroes y and Vertical zeroes x, while Both leaves delta as is, so a
				// (4, -2) drag under Vertical reaches Drag as (0, -2).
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
