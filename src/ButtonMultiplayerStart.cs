/*
 * Start or Ready button for the multiplayer lobby. Its label shows Start for the Photon master
 * client and Ready otherwise. Pressing it stores a game time, picks a track and loads the
 * multiplayer level. Update hides the whole root object once the lobby reports loading, so Start
 * must have found a lobby first.
 */
using UnityEngine;
using System.Collections;

public class ButtonMultiplayerStart : MonoBehaviour
{
    NetworkLobby lobby;
    Manager m;
    // Use this for initialization
    void OnEnable()
    {
        StartCoroutine(init());
        return;
    }

    IEnumerator init()
    {
        // Checks every 0.1 seconds until this peer is the Photon master client or a Unity Network
        // client; after that, only a Unity Network client relabels the button to Ready.
        while (!PhotonNetwork.isMasterClient && !Network.isClient)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (Network.isClient)
        {
            UILocalize2 label = transform.FindChild("Label").GetComponent<UILocalize2>();
            if (label)
            {
                label.key = "Ready";
                label.OnLocalize(true);
            }
        }
    }

    void Start()
    {
        lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;

        if (lobby == null)
        {
            this.enabled = false;
        }

        m = FindObjectOfType(typeof(Manager)) as Manager;
        if (m)
        {
            m.RemoveAllCommandsAfterScene(Application.loadedLevelName);
        }

        UILabelDynamic label = GetComponentInChildren<UILabelDynamic>();
        if (label)
        {
            if (PhotonNetwork.isMasterClient)
            {
                label.TextKey = "Start";
            }
            else
            {
                label.TextKey = "Ready";
            }
        }
        return;
    }

    void Update()
    {

        if (lobby.isLoading)
        {
            this.enabled = false;
            gameObject.transform.root.gameObject.SetActiveRecursively(false);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed && lobby)
        {
            // The value is stored in seconds: 5*60 + 2*60 = 420.
            PlayerPrefsWrapper.SetInt("gameTime", (5 * 60) + (2 * 60));
            string level = PlayerPrefsWrapper.GetString("gameTrack", string.Empty);
            // With no saved track, the first entry of TrackListData is used; if that is also
            // unavailable, the empty or null name is passed on to the load.
            if (string.IsNullOrEmpty(level) == true)
            {
                TrackListData trackData = TrackListData.Instance;
                if (trackData)
                {
                    level = trackData.tracks[0].name;
                }
            }

            LoadMultiplayerLevelCommand.Load(level);
            GameObject garageBtn = GameObject.Find("garageButton");
            if (garageBtn)
            {
                garageBtn.SetActiveRecursively(false);
            }


            gameObject.SetActiveRecursively(false);
        }

    }


}
