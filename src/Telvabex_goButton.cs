/*
 * Disables itself on Start with an error log, and provides a first-letter capitalising helper.
 */
using UnityEngine;

public class Telvabex_goButton : MonoBehaviour {
	public UIRadioButton difficultyButton;
	public GameObject loadingLabel;
	// Use this for initialization
	void Start () {
		Debug.LogError("===================================== prepare to delete. should i keep this ");
		enabled = false;
	}
	void Go(){
		Debug.LogError("===================================== prepare to delete. should i keep this ");
	}
	
	/// <summary>
	/// Capitalises only the first character, so "drift" becomes "Drift". Null or empty input
	/// returns an empty string.
	/// </summary>
	public string UppercaseFirst(string s)
	{
	    if (string.IsNullOrEmpty(s))
	    {
	      return string.Empty;
	    }
	    char[] a = s.ToCharArray();
	    a[0] = char.ToUpper(a[0]);
	    return new string(a);
	}
}
