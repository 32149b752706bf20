using UnityEngine;

//this class is used as a structure to hold all info for a label and when required
//inserted into prefab for language
[System.Serializable]//just an attribute
public class LabelContainer{
	/// <summary>
	/// Holds the translation key, whatever the field name suggests.
	/// </summary>
	public string language;//this is the translation key
	public LanguageCode languageCode;
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;
	public LabelInfo labelInfo;
}

//possible containers for different renderers
[System.Serializable]
public class LabelInfo
{
	public UIFont font;
	public Font trueTypeFont;
	public string text;
	public float lineWidth;
	public int lineCount;
	public int depth;
	public bool password;
	public bool encoding;
	public bool fixArabic;
	public bool fixHindi;
	public UIFont.SymbolStyle symbols;
	public UILabel.Effect effect;
	public UIWidget.Pivot pivot;
	public Color effectColor;
}
