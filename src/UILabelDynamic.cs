/*
 * Sets up a UILabel from inspector settings: a font chosen per language, plus text, colors, effect
 * and layout. The text comes from a source picked by type: a localization key, PlayerPrefs or the
 * raw key. Set does all the work, and the property setters, Awake, OnLocalize and Refresh all call
 * it. Set first resolves a font name. It exits before touching the label when no font name is
 * found, and changes nothing but the label's Arabic flag when the font asset fails to load.
 */
using System;
using UnityEngine;
using System.Text;

[ExecuteInEditMode]
public class UILabelDynamic : MonoBehaviour
{
    /// <summary>
    /// Cast by number to UILabel.Effect in Set, so these values must match that enum.
    /// </summary>
    public enum Effect
    {
        None = 0,
        Shadow = 1,
        Outline = 2,
    }
    
    public enum Type
    {
        None,
        Localization,    // get the text from the localization file
        PlayerPrefInt,   // load from PlayerPrefs
        PlayerPrefString,// load from PlayerPrefs
        /// <summary>
        /// No branch in Set handles this, so the label text is left unchanged.
        /// </summary>
        GameSettings,
    }
   
    

    
	
    public string defaultValue = string.Empty;
    
    public Type type = Type.None;
    
    /// <summary>
    /// Per-language font names, resolved under theme1/&lt;gui resolution&gt;/ in Resources. The
    /// first entry is the fallback.
    /// </summary>
    public FontsAtlas[] fonts;
    
    private FontsAtlas[] oldFonts;
   
    [System.Serializable]
    public class FontsAtlas
    {
	    public LanguageCode language;

        public string font;
    }
    
    private UILabel label;


    [HideInInspector,SerializeField]
    private string textKey = string.Empty;
	/// <summary>
	/// Holds the localization key, the PlayerPrefs key or the literal text, depending on type. A
	/// change reapplies the label at once.
	/// </summary>
	public string TextKey{
		get{
			return textKey;
		}
	set
		{
			if(textKey != value)
			{
				textKey=value;
				Set();
			}

		}
	}
	
    
    [HideInInspector,SerializeField]
    private LanguageCode _language = LanguageCode.None;
    /// <summary>
    /// Overrides the current language when choosing a font; None means follow
    /// Translations.CurrentLanguage. Setting it does not call Set.
    /// </summary>
    public LanguageCode language
    {
        get
        
        {
            return _language;
        }
        set
        {
            _language = value;
        }
    }
    
    [SerializeField]
    private Effect _effect = Effect.None;
    public Effect effect
    {
        get
        {
            return _effect;
        }
        
        set
        {
            if (_effect != value)
            {
                _effect = value;
                Set();
            }
        }
    }
	public string loadFromPref = string.Empty;
	public string saveToPref = string.Empty;
    [SerializeField]
    private Color _effectColor = Color.black;
    public Color effectColor
    {
        get { return _effectColor; }
        // Unlike the other setters, this calls Set even when the color is unchanged.
        set
        {
            _effectColor = value;
            Set();
        }
    }
    
    [SerializeField]
    private Color _color = Color.white;
    public Color color
    {
        get
        {
            return _color;
        }
        set
        {
            if (_color != value)
            {
                _color = value;
                Set();
            }
        }
    }
    public bool password = false;
    
    
    public float lineWidth = 0.0f;
    public int lineCount = 0;
    
    [SerializeField]
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
    public UIWidget.Pivot Pivot
    {
        get { return pivot;}
    }


	[SerializeField]
	bool fixArabic=false;
    /// <summary>
    /// Reads and writes the label directly, not the serialized fixArabic, so the next Set replaces
    /// it with fixArabic.
    /// </summary>
    public bool FixArabic
    {
        get { return label != null && label.mFixArabic; }
        set
        {
            if (label != null)
                label.mFixArabic = value;
        }
    }
    
    /// <summary>
    /// Gets the label lazily and adds one if the object has none.
    /// </summary>
    public UILabel Label
    {
        get
        {
            if (label == null)
            {
                label = gameObject.GetComponent<UILabel>();
                if (label == null)
                    label = gameObject.AddComponent<UILabel>();
            }
            return label;
        }
    }

    
    
    void Awake()
    {
        if (label == null)
            Set();
    }
    
    
    
    /// <summary>
    /// Returns the font for the language, else the first entry's font, else empty when the array is
    /// null or empty.
    /// </summary>
    string getFont(LanguageCode code)
    {
        if (fonts == null)
            return string.Empty;
           
        
        
        for(int i =0;i<fonts.Length;i++)
        {
            if (fonts[i].language == code)
              return fonts[i].font;
        }

        if (fonts.Length > 0)
            return fonts[0].font;
               
        return string.Empty;
    }
    void Set()
    {
        LanguageCode defLang = Translations.CurrentLanguage;
        string fontName = string.Empty;
        if (language == LanguageCode.None)     
            fontName = getFont(defLang);        
        else
            fontName = getFont(language);

        // No font configured: the label is not created or changed.
        if (fontName == string.Empty)
            return;


        string theme = "theme1";
        string reselution = QualityManager.gui_theme_reselution;
        label = gameObject.GetComponent<UILabel>();

        if (label == null)
            label = gameObject.AddComponent<UILabel>();

        // Set before the font loads, so this and label creation happen even when the font is not
        // found.
        label.mFixArabic = fixArabic;
        UIFont font =null;
        try
        {
            font = (UIFont)Resources.Load(theme + "/" + reselution + "/" + fontName, typeof(UIFont));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        // Set the font
        if (font != null)
        {
            label.font = font;
            if (type == Type.Localization && !string.IsNullOrEmpty(textKey))
            {
                // Arabic shaping is forced on while the current language is AR, on top of the
                // serialized flag.
                label.mFixArabic |= Translations.CurrentLanguage == LanguageCode.AR;
                label.text = Translations.Get(textKey);
            }
            else if (type == Type.None)
            {
                label.text = textKey;
            }
            else if (type == Type.PlayerPrefString)
            {
				label.text = PlayerPrefsWrapper.GetString(textKey,string.Empty);
                // A stored empty string counts as missing and falls back to defaultValue.
                if (label.text == string.Empty)
                    label.text = defaultValue;
            }
            else if (type == Type.PlayerPrefInt)
            {
				// -1 marks a missing key, so a stored -1 also counts as missing. A non-empty
				// defaultValue must be an integer, or int.Parse throws. For example, a missing key
				// with defaultValue "5" shows "5".
				int val = PlayerPrefsWrapper.GetInt(textKey,-1);
                if (val == -1 && defaultValue != string.Empty)
                    label.text = int.Parse(defaultValue).ToString();
                else
                if (val != -1)
                    label.text = val.ToString();
                else
                    label.text = string.Empty;
            }
     
            label.effectStyle = (UILabel.Effect)(effect);

            label.effectColor = effectColor;
            label.color = color;
            label.password = password;
            label.lineWidth = lineWidth;
            label.maxLineCount = lineCount;
	        label.pivot=pivot;
        }

      

        oldFonts = new FontsAtlas[fonts.Length];
    }
    
    
    void OnEnable()
    {    
       if (label == null)
           Set(); 
        if(label)
           label.enabled = true;
    }
    
    void OnDisable()
    {
        if (label == null)
            Set();
        if (label)
            label.enabled = false;
        label = null;
    }
    
    void OnDestroy()
    {
        label = null;
    }
 
    /// <summary>
    /// Public hook that reapplies the current language's font and text through Set.
    /// </summary>
    public void OnLocalize()
    {
        Set();      
    }
    public static void Refresh()
    {
        UILabelDynamic[] labels = (UILabelDynamic[])(UnityEngine.Object.FindObjectsOfType(typeof(UILabelDynamic)) as UILabelDynamic[]);
        foreach (UILabelDynamic L in labels)
            L.Set();
    }
}
