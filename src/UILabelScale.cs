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

	/// <summary>
	/// Scales so the text width matches TargetWidth, or fits MaxHeight when the scaled height would
	/// be larger.
	/// </summary>
	private void Update()
	{
		// A zero or negative limit turns scaling off.
		if (this.TargetWidth <= 0f)
		{
			return;
		}
		if (this.MaxHeight <= 0f)
		{
			return;
		}
		this.debugSize = this.label.TextSize;
		float num = this.TargetWidth / this.debugSize.x;
		float num2 = this.MaxHeight / this.debugSize.y;
		Vector3 vector = base.transform.localScale * num;
		Vector3 vector2 = base.transform.localScale * num2;
		if (this.debugSize.y * num > this.MaxHeight)
		{
			base.transform.localScale = vector2;
		}
		else
		{
			base.transform.localScale = vector;
		}
	}
}
