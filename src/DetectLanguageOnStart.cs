/*
 * Empty component: its constructor and Start do nothing.
 */
using UnityEngine;

public class DetectLanguageOnStart : MonoBehaviour {
	
	public DetectLanguageOnStart()
	{
	}
	
	public void Start () 
	{
	}
}
