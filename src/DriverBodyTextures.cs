using UnityEngine;

/// <summary>
/// Holds texture names as strings. There is no behaviour here.
/// </summary>
public class DriverBodyTextures : MonoBehaviour
{
	public string[] textures;

	// Use this for initialization
	void  Start ()
	{
	
	}
	
	// Update is called once per frame
	void  Update ()
	{
	
	}
}
