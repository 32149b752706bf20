using UnityEngine;

/// <summary>
/// Holds car names as strings. There is no behaviour here.
/// </summary>
public class CarBodyModels : MonoBehaviour
{
	public string[] cars;

	// Use this for initialization
	void  Start ()
	{
	
	}
	
	// Update is called once per frame
	void  Update ()
	{
	
	}
}
