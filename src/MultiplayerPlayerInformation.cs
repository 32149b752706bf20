/*
 * Holds per-player multiplayer data on a component: the Photon player, name, score, spawned
 * object, start position, and readiness, disconnection, server and state fields. Its press and
 * selection handlers do nothing.
 */
using UnityEngine;
using P31RestKit.Service;
using P31RestKit.Framework;

public class MultiplayerPlayerInformation : MonoBehaviour
{
    public string name;

    public PhotonPlayer player;

    public int score;

    public GameObject playerObject;

    public bool readyToStart = false;
    
    public Vector3 startPosition;

    public bool disconnected = false;

    public bool isServer = false;

    public string state = string.Empty;

	// Use this for initialization
	void Start ()
    {
	
	}

    private void OnSelectItem()
    {
    }

    private void OnUnSelectItem()
    {
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            
        }
    }

}
