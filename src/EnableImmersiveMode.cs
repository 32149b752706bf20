/*
 * Survives scene loads; starts immersive mode via Google Play Games utilities.
 */
using UnityEngine;

public class EnableImmersiveMode : MonoBehaviour {

    void Start () {
        DontDestroyOnLoad(gameObject);
        GooglePlayGames.GooglePlayGamesUtil.startImmersiveMode();
    }
}
