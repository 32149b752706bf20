using UnityEngine;

/// <summary>
/// This script makes it possible to activate either or both game objects based on whether the checkbox it's attached to is checked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Checkbox Controlled Object")]
public class UICheckboxControlledObject : MonoBehaviour
{
	public GameObject target;
	public bool inverse = false;

	/// <summary>
	/// Runs even while this script is disabled; a null target is skipped.
	/// </summary>
	void OnActivate (bool isActive)
	{
		if (target != null) NGUITools.SetActive(target, inverse ? !isActive : isActive);
	}
}
