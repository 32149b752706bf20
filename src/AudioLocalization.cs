/*
 * Holds an array of LanguageCode values set in the Inspector and has no behaviour of its own.
 */
using UnityEngine;

public class AudioLocalization : MonoBehaviour {
	public LanguageCode[] languageCode;
}
