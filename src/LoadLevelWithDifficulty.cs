/*
 * Logs an error and disables itself as soon as it starts, so it receives no further per-frame
 * callbacks.
 */
using UnityEngine;

public class LoadLevelWithDifficulty : MonoBehaviour {

    public string levelToLoad;
    public string difficulty;
     
    // Use this for initialization
	void Start () {
		Debug.LogError("prepare to delete. should i keep this ");
		enabled = false;
	}
	
	public void loadLevelWithDifficulty( string diff)
    {
        
    }

}
