using UnityEngine;

public class EmptySceneCleanup : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{
		// Frees assets no longer referenced, then runs a managed collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
