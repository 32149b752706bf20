/*
 * Holds a label style: a font name per language, the source of the text, effect, colours, line
 * limits and pivot. AssignDataToLabel picks the font for a fixed or the current language and loads
 * it from Resources under the theme and resolution saved in EncryptedPlayerPrefs. Only when that
 * load succeeds does it fill the label's text according to type and copy the style onto the label.
 */
using System;
using UnityEngine;

public class UILabelSkin : ScriptableObject
{
	/// <summary>
	/// Source of the label text: a translation key, a PlayerPrefs entry, or the key itself for
	/// None; GameSettings leaves the text unchanged in AssignDataToLabel.
	/// </summary>
	public enum Type
	{
		None,
		Localization,
		PlayerPrefInt,
		PlayerPrefString,
		GameSettings
	}

	public enum Effect
	{
		None,
		Shadow,
		Outline
	}

	[Serializable]
	public class FontsAtlas
	{
		public LanguageCode language;

		public string font;
	}

	public UILabelSkin.Type type;

	public UILabelSkin.FontsAtlas[] fonts;

	private UILabelSkin.FontsAtlas[] oldFonts;

	[SerializeField]
	private LanguageCode _language;

	public bool DoTranslate = true;

	public bool password;

	public float lineWidth;

	public int lineCount;

	[SerializeField]
	private UILabelSkin.Effect _effect;

	[SerializeField]
	private Color _effectColor = Color.black;

	[SerializeField]
	private Color _color = Color.white;

	[SerializeField]
	public bool FixArabic;

	[SerializeField]
	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

	public LanguageCode language
	{
		get
		{
			return this._language;
		}
		set
		{
			this._language = value;
		}
	}

	public UILabelSkin.Effect effect
	{
		get
		{
			return this._effect;
		}
		set
		{
			if (this._effect != value)
			{
				this._effect = value;
			}
		}
	}

	public Color effectColor
	{
		get
		{
			return this._effectColor;
		}
		set
		{
			this._effectColor = value;
		}
	}

	public Color color
	{
		get
		{
			return this._color;
		}
		set
		{
			if (this._color != value)
			{
				this._color = value;
			}
		}
	}

	public UIWidget.Pivot Pivot
	{
		get
		{
			return this.pivot;
		}
	}

	/// <summary>
	/// Falls back to the first entry when no language matches; returns empty only when fonts is
	/// null or empty.
	/// </summary>
	private string getFont(LanguageCode code)
	{
		if (this.fonts == null)
		{
			return string.Empty;
		}
		for (int i = 0; i < this.fonts.Length; i++)
		{
			if (this.fonts[i].language == code)
			{
				return this.fonts[i].font;
			}
		}
		if (this.fonts.Length > 0)
		{
			return this.fonts[0].font;
		}
		return string.Empty;
	}

	public void AssignDataToLabel(UILabel label, string textKey, string defaultValue)
	{
		LanguageCode currentLanguage = Translations.CurrentLanguage;
		string fontName = string.Empty;
		// AUTO follows Translations.CurrentLanguage; any other value pins the font language.
		if (this._language == LanguageCode.AUTO)
		{
			fontName = this.getFont(currentLanguage);
		}
		else
		{
			fontName = this.getFont(this._language);
		}
		// Without a font name the label is left untouched.
		if (fontName == string.Empty)
		{
			return;
		}
		string theme = EncryptedPlayerPrefs.GetString("gui_theme", "theme1");
		string resolution = EncryptedPlayerPrefs.GetString("gui_theme_reselution", "HD");
		label.mFixArabic = this.FixArabic;
		// Example: with no saved prefs and a font name of Main, the path is theme1/HD/Main.
		UIFont font = (UIFont)Resources.Load(string.Concat(new string[]
		{
			theme,
			"/",
			resolution,
			"/",
			fontName
		}), typeof(UIFont));
		if (font != null)
		{
			label.font = font;
			if (this.type == UILabelSkin.Type.Localization && textKey != string.Empty)
			{
				// Arabic fixing is switched on for Arabic even when the skin's FixArabic is off,
				// and is never cleared here.
				label.mFixArabic |= (Translations.CurrentLanguage == LanguageCode.AR);
				label.text = Translations.Get(textKey);
			}
			else if (this.type == UILabelSkin.Type.None)
			{
				label.text = textKey;
			}
			else if (this.type == UILabelSkin.Type.PlayerPrefString)
			{
				label.text = PlayerPrefsWrapper.GetString(textKey, string.Empty);
				if (label.text == string.Empty)
				{
					label.text = defaultValue;
				}
			}
			else if (this.type == UILabelSkin.Type.PlayerPrefInt)
			{
				int prefValue = PlayerPrefsWrapper.GetInt(textKey, -1);
				// -1 marks a missing int; a non-empty default goes through int.Parse, which throws
				// on non-numeric text.
				if (prefValue == -1 && defaultValue != string.Empty)
				{
					label.text = int.Parse(defaultValue).ToString();
				}
				else if (prefValue != -1)
				{
					label.text = prefValue.ToString();
				}
				else
				{
					label.text = string.Empty;
				}
			}
			// The cast relies on Effect and UILabel.Effect sharing numeric values.
			label.effectStyle = (UILabel.Effect)this.effect;
			label.effectColor = this.effectColor;
			label.color = this.color;
			label.password = this.password;
			label.lineWidth = this.lineWidth;
			label.maxLineCount = this.lineCount;
			label.pivot = this.pivot;
		}
		this.oldFonts = new UILabelSkin.FontsAtlas[this.fonts.Length];
	}
}
