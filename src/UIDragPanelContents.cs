/*
 * Forwards press, drag and scroll events on this object, unchanged, to a UIDraggablePanel. Awake
 * takes the panel from the object of the serialized panel field, adding the component if it is
 * missing, then clears that field.
 */
using UnityEngine;

/// <summary>
/// Simple script that, when added to a panel, will drag the parent scroll view's contents.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/Interaction/Drag Panel Contents")]
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	[HideInInspector][SerializeField] UIPanel panel;

	void Awake ()
	{
		if (panel != null)
		{
			if (draggablePanel == null)
			{
				draggablePanel = panel.GetComponent<UIDraggablePanel>();
				
				if (draggablePanel == null)
				{
					draggablePanel = panel.gameObject.AddComponent<UIDraggablePanel>();
				}
			}
			panel = null;
		}
	}

	/// <summary>
	/// Parent search waits for Start, so a UIDraggablePanel added in another object's Awake at
	/// scene load can still be found.
	/// </summary>
	void Start ()
	{
		if (draggablePanel == null)
		{
			draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		}
	}

	void OnPress (bool pressed)
	{
		if (enabled && gameObject.active && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && gameObject.active && draggablePanel != null) draggablePanel.Drag(delta);
	}

	void OnScroll (float delta)
	{
		if (enabled && gameObject.active && draggablePanel != null) draggablePanel.Scroll(delta);
	}
}
