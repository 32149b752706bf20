using UnityEngine;

/// <summary>
/// Tells every target about a mouse press, passing this object.
/// </summary>
public class ForwardOnMouseDown : MonoBehaviour {
	public GameObject[] to;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown()
	{
		foreach(GameObject g in to)
		{
			// SendMessage requires a receiver by default, so each target needs this method.
			g.SendMessage("OnGameObjectMouseDown", this.gameObject);
		}
	}
}
