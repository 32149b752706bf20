using UnityEngine;

/// <summary>
/// No behaviour of its own. It only holds these inspector fields.
/// </summary>
public class IndexValue : MonoBehaviour
{

	public int index;
	public UILabel label;
	public GameObject[] enableObjects;
	public GameObject[] disableObjects;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
