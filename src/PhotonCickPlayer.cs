/*
 * Lets the master client disconnect another player from a player-information entry; Set hides the
 * control for non-master clients and on the local player's own entry.
 */
using UnityEngine;

public class PhotonCickPlayer : MonoBehaviour {

	void Awake () {
	
	}
	
	void Start () {
	
	}


    public void Set(PhotonPlayerInformation owner)
    {
        if (PhotonNetwork.isMasterClient == false) gameObject.SetActive(false);

        if (owner.player == PhotonNetwork.player)
        {
            gameObject.SetActive(false);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            // The owner is read from the parent at press time, so this object must sit directly
            // under a PhotonPlayerInformation.
            PhotonPlayerInformation owner = transform.parent.GetComponent<PhotonPlayerInformation>();
            if (owner.player != PhotonNetwork.player)
            {
                PhotonNetwork.CloseConnection(owner.player);
            }
        }
    }
}
