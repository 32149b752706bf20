using UnityEngine;
/// <summary>
/// Saves if to ask the user again from what he selects in a popup message
/// </summary>
public class SaveDontAskAgainValue : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Looks for DontAskAgain among the parent's children, so it must be a sibling or below the
	/// parent.
	/// </summary>
	public void Save()
	{
		DontAskAgain dontAsk = transform.parent.GetComponentInChildren<DontAskAgain>();
		if(dontAsk)
		{
			dontAsk.Save();
		}
	}
	
	
}
