/*
 * Keeps one lobby player entry up to date. After Fix is called, a coroutine refreshes the name,
 * host icon, status labels and ping once a second, using the PhotonPlayerInformation on the same
 * object. Separately, Update eases the entry's scale toward targetScale. For the local player, the
 * coroutine measures ping and broadcasts it by RPC when the lobby view's prefix is 0 and a room
 * exists. For other players, it reads their ping back from NetworkLobby.
 */
using UnityEngine;
using System.Collections;

public class PhotonUpdatePlayerIcon : MonoBehaviour {
    public UITextureDynamic icon;
    public UITextureDynamic background;
    public UILabelDynamic nameLabel;
    public UILabel readyLabel;
    public UILabel startLabel;
    public UILabel waitingLabel;
    public UILabelDynamic pingLabel;

    public Vector3 targetScale;

    void Start()
    {
        readyLabel.gameObject.SetActive(false);
        startLabel.gameObject.SetActive(false);
        waitingLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs a PhotonPlayerInformation on this object. Each call starts another refresh coroutine.
    /// </summary>
    public void Fix()
    {
        PhotonPlayerInformation info = gameObject.GetComponent<PhotonPlayerInformation>();
        StartCoroutine(_update(info));
    }

    void Update()
    {
        // Moves at most 0.2 units per second on each axis, so growing from 0 to 1 takes five
        // seconds.
        transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, Time.deltaTime * 0.2f);
    }

    IEnumerator _update(PhotonPlayerInformation info)
    {
        NetworkLobby n = NetworkLobby.Instance;
        while (true)
        {
            nameLabel.TextKey = info.name;
            // Every pass first resets the status to waiting. Only a ready player replaces it
            // below.
            readyLabel.gameObject.SetActive(false);
            startLabel.gameObject.SetActive(false);
            waitingLabel.gameObject.SetActive(true);

            if (info.player == PhotonNetwork.player)
            {
                nameLabel.color = Color.red;
            }

            if (info.isServer)	
                icon.enabled = true;
            else
                icon.enabled = false;

            if(info.readyToStart)
            {
                // Appends the suffix only once, so later passes never give "_d_d". A null File
                // becomes "_d".
                if (background.File == null || !background.File.EndsWith("_d"))
                    background.File += "_d";
                if(info.player.isMasterClient)
                {
                    waitingLabel.gameObject.SetActive(false);
                    readyLabel.gameObject.SetActive(false);
                    startLabel.gameObject.SetActive(true);
                }
                else
                {
                    waitingLabel.gameObject.SetActive(false);
                    startLabel.gameObject.SetActive(false);
                    readyLabel.gameObject.SetActive(true);
                }
            }

            // While disconnected, waits an extra 0.2 s before the ping step. The pass still ends
            // with the one-second wait.
            if (!PhotonNetwork.connected)
                yield return new WaitForSeconds(0.2f);

            int ping = 0;

            if (info.player == PhotonNetwork.player)
            {
                ping = PhotonNetwork.GetPing();

                if (n.photonView.prefix == 0)
                {
                    if (PhotonNetwork.room != null)
                    {
                        // Sends the local player's measured ping, with player and name, to every
                        // client.
                        n.photonView.RPC("setPlayerPing", PhotonTargets.All, info.player , info.player.name , ping);
                    }
                }
                
            }
            else
            {
                // Reads other players' ping from NetworkLobby instead of measuring it locally.
                ping = n.GetPlayerPing(info.player, info.name);
            }
            pingLabel.TextKey = "" + ping;
            yield return new WaitForSeconds(1);
        }
    }
}
