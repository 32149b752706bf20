using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text counterpart of TextureLocalizeContainer: per language, the layout and look of the
/// UILabel on this object (a LabelContainer each). SwitchLanguage applies the current language's
/// entry (English when it has none); DefaultValue is that entry's text.
/// </summary>
public class LocalizeContainer : MonoBehaviour
{
	public List<LabelContainer> containers;

	private UILabel label;

	void OnEnable()
	{
		SwitchLanguage(Translations.CurrentLanguage);
	}

	private LabelContainer Current()
	{
		if (containers == null)
		{
			return null;
		}
		LabelContainer ct = containers.Find(x => x.languageCode == Translations.CurrentLanguage);
		if (ct == null)
		{
			ct = containers.Find(x => x.languageCode == LanguageCode.EN);
		}
		return ct;
	}

	/// <summary>Text of the current language, "" when there is none.</summary>
	public string DefaultValue()
	{
		LabelContainer ct = Current();
		if (ct == null || ct.labelInfo == null || ct.labelInfo.text == null)
		{
			return string.Empty;
		}
		return ct.labelInfo.text;
	}

	/// <summary>Like TextureLocalizeContainer, the entry is chosen by the current language.</summary>
	public void SwitchLanguage(LanguageCode code)
	{
		LabelContainer ct = Current();
		if (ct == null)
		{
			return;
		}
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		transform.localPosition = ct.position;
		transform.localRotation = ct.rotation;
		transform.localScale = ct.scale;
		LabelInfo info = ct.labelInfo;
		if (label == null || info == null)
		{
			return;
		}
		if (info.font != null)
		{
			label.font = info.font;
		}
		label.lineWidth = info.lineWidth;
		label.maxLineCount = info.lineCount;
		label.password = info.password;
		label.mFixArabic = info.fixArabic;
		label.effectStyle = info.effect;
		label.effectColor = info.effectColor;
		label.pivot = info.pivot;
		label.text = info.text ?? string.Empty;
	}
}
