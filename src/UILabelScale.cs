/*
 * Rescales the object every frame so its text fits TargetWidth, and fits MaxHeight instead when
 * the width fit would be too tall; either limit at zero or below turns scaling off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelScale : MonoBehaviour
{
	private UILabel label;

	public float TargetWidth;

	public float MaxHeight;

	public Vector3 debugSize;

	private void Awake()
	{
		this.label = base.GetComponent<UILabel>();
		this.debugSize = this.label.TextSize;
	}

	private void Update()
	{
		if (this.TargetWidth <= 0f)
		{
			return;
		}
		if (this.MaxHeight <= 0f)
		{
			return;
		}
		this.debugSize = this.label.TextSize;
		float widthScale = this.TargetWidth / this.debugSize.x;
		float heightScale = this.MaxHeight / this.debugSize.y;
		Vector3 scaledToWidth = base.transform.localScale * widthScale;
		Vector3 scaledToHeight = base.transform.localScale * heightScale;
		// Example: text 200x50 with TargetWidth 100 gives ratio 0.5, but 25 exceeds MaxHeight 20,
		// so the 0.4 height ratio is used.
		if (this.debugSize.y * widthScale > this.MaxHeight)
		{
			base.transform.localScale = scaledToHeight;
		}
		else
		{
			base.transform.localScale = scaledToWidth;
		}
	}
}
