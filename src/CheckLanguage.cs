/*
 * On start, loads SplashScene if a language was already chosen for this bundle version, and
 * otherwise instantiates the select_language_gui prefab from Resources.
 */
using UnityEngine;

public class CheckLanguage : MonoBehaviour
{
    void Start()
    {
        // The bundle version is part of the key, so each version asks again; a missing key reads
        // as 0.
        string LanguageSelectedKey = "LanguageSelected" + GameConfig.bundleVersion;
        bool LanguageSelected = PlayerPrefs.GetInt(LanguageSelectedKey) == 1;
        if (LanguageSelected)
        {
            Application.LoadLevel("SplashScene");
        }
        else
        {
            GameObject g_LanguageGUI = Resources.Load<GameObject>("select_language_gui");
            GameObject instantiatedObject = (GameObject)Instantiate(g_LanguageGUI);
        }

    }
}
