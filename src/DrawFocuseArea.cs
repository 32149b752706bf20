using UnityEngine;

/// <summary>
/// On the garage camera: the focus drawn around the selected car. It is on for an unlocked car and
/// off for a locked one or while a shop panel covers the car.
/// </summary>
public class DrawFocuseArea : MonoBehaviour
{
	// What draws the focus (frame, highlight, depth-of-field focus...).
	public GameObject[] focusObjects;
	public Behaviour[] focusEffects;

	private bool focused = true;
	public bool IsFocused
	{
		get { return focused; }
	}

	public void EnableFocus()
	{
		SetFocus(true);
	}

	public void DisableFocus()
	{
		SetFocus(false);
	}

	private void SetFocus(bool on)
	{
		focused = on;
		if (focusObjects != null)
		{
			foreach (GameObject go in focusObjects)
			{
				if (go != null)
					go.SetActive(on);
			}
		}
		if (focusEffects != null)
		{
			foreach (Behaviour b in focusEffects)
			{
				if (b != null)
					b.enabled = on;
			}
		}
	}
}
