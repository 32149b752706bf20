/*
 * On press-down only, moves the scene's NetworkLobby to JointHostState; Start logs an error and
 * disables the component as soon as it runs.
 */
using UnityEngine;

public class ButtonMultiplayerPrepareConnect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        this.enabled = false;
        return;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
            if (lobby)
            {

                lobby.NextState("JointHostState");
            }
        }
    }


}
