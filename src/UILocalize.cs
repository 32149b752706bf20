using UnityEngine;

/// <summary>
/// Localize widget should be attached to the labels that need to be localized.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Localize")]
public class UILocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>
	public string key;
	// Cached language used, needed to attempt re-localizing when the language changes in the editor.
	string mLanguage;
	
	/// <summary>
	/// Not read by any shown method.
	/// </summary>
	bool mStarted = false;
	void OnLocalize (Localization loc)
	{
		// Every entry point only logs an error, so any enabled instance reports itself at startup.
		Debug.LogError ("Not used any more");
    }

    void OnEnable()
    {
		Debug.LogError ("Not used any more");
    }

    void Start()
    {
        Debug.LogError("Not used any more");
    }
   }
