using UnityEngine;

/// <summary>
/// One button of a radio group (the UIRadioButtons under the same parent). Activating it shows its
/// "selected" child and sends Activate to its object; the others of the group are turned off and
/// get DeActivate.
/// </summary>
public class UIRadioButton : MonoBehaviour
{
	/// <summary>Activate again each time the button is enabled.</summary>
	public bool activateOnEnable;

	private bool active;

	private bool sending;

	public bool isActive
	{
		get { return active; }
	}

	void OnEnable()
	{
		if (activateOnEnable)
		{
			Activate();
		}
	}

	void OnClick()
	{
		Activate();
	}

	public void Activate()
	{
		// The Activate message sent below reaches this method too; it is ignored then.
		if (sending)
		{
			return;
		}
		if (transform.parent != null)
		{
			foreach (Transform sibling in transform.parent)
			{
				UIRadioButton other = sibling.GetComponent<UIRadioButton>();
				if (other != null && other != this && other.active)
				{
					other.SetActive(false);
				}
			}
		}
		SetActive(true);
	}

	private void SetActive(bool flag)
	{
		active = flag;
		utiles.enableChildrenByName(transform, flag, "selected");
		sending = true;
		try
		{
			gameObject.SendMessage(flag ? "Activate" : "DeActivate", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			sending = false;
		}
	}
}
