/*
 * ShowMoreGames only writes a debug log message and changes no state.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour {

    public void ShowMoreGames()
    {
		Debug.Log("Show More Games..");
	}
}
