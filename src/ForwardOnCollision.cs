using UnityEngine;

/// <summary>
/// Tells every target about a collision, passing this object.
/// </summary>
public class ForwardOnCollision : MonoBehaviour {
	public GameObject[] to;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision col)
	{
		foreach(GameObject g in to)
		{
			// SendMessage requires a receiver by default, so each target needs this method.
			g.SendMessage("OnGameObjectCollision", this.gameObject);
		}
	}
}
