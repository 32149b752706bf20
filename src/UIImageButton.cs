/*
 * Switches a UISprite among the normal, hover and pressed sprite names on hover and press events,
 * and makes it pixel-perfect after each change.
 */
using UnityEngine;

/// <summary>
/// Simple example script of how a button can be controlled.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Image Button")]
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	
	void Start ()
	{
		// Falls back to the first UISprite among the children when no target is assigned.
		if (target == null) target = GetComponentInChildren<UISprite>();
	}
	
	void OnHover (bool isOver)
	{
		if (enabled && target != null)
		{
			target.spriteName = isOver ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}
 
	void OnPress (bool pressed)
	{
		if (enabled && target != null )
		{
			target.spriteName = pressed ? pressedSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}

}
