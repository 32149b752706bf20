/*
 * Holds a list of ModeButton references. Start and Update do nothing.
 */
using System.Collections.Generic;
using UnityEngine; 

public class SelectModeGUI : MonoBehaviour 
{
	public List<ModeButton> Moodes;

	void Start ()
	{
		
	}
	
	void Update ()
	{
    }
}
