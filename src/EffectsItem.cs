using UnityEngine;

/// <summary>
/// A filter button of the photo mode: a click turns its filter (EffectsManager effect id) on, or off
/// when it is already on; the "selected" child shows the chosen one.
/// </summary>
public class EffectsItem : MonoBehaviour
{
	public int id;

	void OnClick()
	{
		if (EffectsManager.instance != null)
		{
			EffectsManager.instance.EnableFilter(this);
		}
	}

	public void Select(bool selected)
	{
		utiles.enableChildrenByName(transform, selected, "selected");
	}
}
