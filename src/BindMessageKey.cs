using UnityEngine;

public class BindMessageKey : MonoBehaviour 
{
	[HideInInspector]
	public string actionKey;
	public GameObject sender;
	public string method;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Does nothing until XInput exists; the message goes to sender if set, otherwise to this
		// object.
		if(XInput.instance != null)
		{
			if(Input.GetKeyDown(XInput.instance.GetKeyFor(actionKey)))
			{
				if(sender != null)
					sender.SendMessage(method);
				else 
					gameObject.SendMessage(method);
			}
		}
	}
}
