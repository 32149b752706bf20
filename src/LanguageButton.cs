using UnityEngine;

/// <summary>
/// Language card of the first-run language choice: the first click selects it, clicking the
/// selected card switches the game to its language, remembers that the choice was made for this
/// version (the key CheckLanguage reads) and goes on to the splash scene.
/// </summary>
public class LanguageButton : MonoBehaviour
{
	public int index = 0;

	public LanguageCode language = LanguageCode.EN;

	private UIGridSelected uiGridSelected;

	void Start()
	{
		UIDragCamera dragview = GetComponent<UIDragCamera>();
		if (dragview != null && dragview.draggableCamera != null)
		{
			uiGridSelected = dragview.draggableCamera.GetComponent<UIGridSelected>();
		}
	}

	void OnClick()
	{
		if (uiGridSelected != null && uiGridSelected.Selected != gameObject)
		{
			uiGridSelected.Selected = gameObject;
			return;
		}
		Translations.SwitchLanguageTo(language);
		PlayerPrefs.SetInt("LanguageSelected" + GameConfig.bundleVersion, 1);
		PlayerPrefs.Save();
		Destroy(transform.root.gameObject);
		Application.LoadLevel("SplashScene");
	}
}
