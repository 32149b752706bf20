using UnityEngine;

/// <summary>
/// Localize widget should be attached to the labels that need to be localized.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize2")]
public class UILocalize2 : MonoBehaviour
{
	[System.Serializable]
	public class FontsAtlas
	{
		public LanguageCode language;
		public UIFont font;
		public Vector3 scale;
	}
	/// <summary>
	/// Localization key.
	/// </summary>
	public string key;
	
	// Cached language used, needed to attempt re-localizing when the language changes in the editor.
	public LanguageCode mLanguage;
	
	public FontsAtlas[] fonts;
	
	FontsAtlas orginalFont;

    void Awake()
    {
        // Awake runs before Start and OnEnable, which read orginalFont.font without a null check.
        if (orginalFont==null)
        {
            orginalFont = new FontsAtlas();
        }
        OnLocalize();
    }
	
	public void OnLocalize()
	{
		Debug.LogError ("THIS IS USED");
	}
	
	public void OnLocalize(bool forceChange)
	{
		if(forceChange)
		{
			// Resets the cached language so the next localization treats the language as changed.
			mLanguage = LanguageCode.N; 
		}
		OnLocalize();
	}
	
	
	//helpful because you can now load languages without reseting objects explicitly.
	void Start()
	{
		OnLocalize();
		UILabel lbl = gameObject.GetComponent<UILabel>();
		if(lbl != null) 
		{	
			// Turned off every time this component starts or is enabled.
			lbl.mFixArabic=false;
			// Captures the label's font and scale only the first time one is seen, whether Start
			// or OnEnable comes first.
			if(orginalFont.font==null && lbl.font!=null)
			{
				orginalFont.font = lbl.font;
				orginalFont.scale = transform.localScale;
			}
		}
		
	}
	
	void OnEnable()
	{
		OnLocalize();
		UILabel lbl = gameObject.GetComponent<UILabel>();
		if(lbl != null) 
		{
			lbl.mFixArabic=false;
			if(orginalFont.font==null && lbl.font!=null)
			{
				orginalFont.font = lbl.font;
				orginalFont.scale = transform.localScale;
			}
		}
	}
	
	Vector3 temp;
}
