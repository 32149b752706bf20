using UnityEngine;

/// <summary>
/// This script makes it possible to enable or disable a component based on whether or not its checkbox parent is checked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled Component")]
public class UICheckboxControlledComponent : MonoBehaviour
{
	/// <summary>
	/// Component that will be enabled or disabled based on the checkbox.
	/// </summary>

	public MonoBehaviour target;

	/// <summary>
	/// Whether the target will be inverted based on the value of the checkbox.
	/// </summary>

	public bool inverse = false;

	/// <summary>
	/// Checkbox callback; with inverse set, a checked box disables the target.
	/// </summary>
	void OnActivate (bool isActive)
	{
		// A disabled script ignores checkbox changes.
		if (enabled && target != null)
		{
			target.enabled = inverse ? !isActive : isActive;
		}
	}
}
