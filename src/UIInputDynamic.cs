using UnityEngine;

/// <summary>
/// The game's wrapper of an NGUI input field, like UILabelDynamic for labels: text reads and writes
/// the UIInput on this object (or its children); Arabic typed into it is kept as typed and shown
/// shaped on the input's label.
/// </summary>
public class UIInputDynamic : MonoBehaviour
{
	private UIInput input;

	private string typed = string.Empty;

	private UIInput InputField
	{
		get
		{
			if (input == null)
			{
				input = GetComponent<UIInput>();
				if (input == null)
				{
					input = GetComponentInChildren<UIInput>();
				}
			}
			return input;
		}
	}

	/// <summary>The text as typed (not shaped); "" when empty.</summary>
	public string text
	{
		get
		{
			UIInput i = InputField;
			if (i == null)
			{
				return typed;
			}
			string t = i.text ?? string.Empty;
			// The input holds the shaped form of Arabic text set through here; the typed form is
			// returned for it.
			if (utiles.IsArabic(typed) && t == utiles.ToArabic(typed))
			{
				return typed;
			}
			return t;
		}
		set
		{
			typed = value ?? string.Empty;
			UIInput i = InputField;
			if (i != null)
			{
				i.text = utiles.IsArabic(typed) ? utiles.ToArabic(typed) : typed;
			}
		}
	}
}
