/*
 * Declares a MonoBehaviour whose Start method does nothing.
 */
using UnityEngine;

public class LanguageSetter : MonoBehaviour {

	void Start ()
	{
	}
}
