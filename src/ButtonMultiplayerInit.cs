/*
 * Reacts to lobby-related messages on a radio-button object. Activate and DeActivate move the
 * scene's NetworkLobby to its InitState or EndState. A lost or failed connection sends Activate
 * again while the button's UIRadioButton is active. Selecting a level in the grid named
 * NetworkLevelSelection copies that level's max player count into the NetWorkMaxPlayersLabel
 * label. Three coroutines wait until this peer is the Photon master client or a Unity Network
 * client, then look up their option buttons; only the max-players one pushes a value into the
 * lobby.
 */
using UnityEngine;
using System.Collections;

public class ButtonMultiplayerInit : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        this.enabled = false;
        return;
    }

    void OnClick()
    {
    }

    void DeActivate()
    {
        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        // Unity's bool conversion is false for a missing or destroyed object, so with no lobby in
        // the scene nothing happens.
        if (lobby)
        {
            lobby.NextState("EndState");
        }
        return;
    }

    void Activate()
    {
        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        if (lobby)
        {
            lobby.NextState("InitState");
        }
        return;
    }

    public void OnDisconnectedFromServer()
    {
        if (!Manager.Instance.Release)
        {
            Debug.Log("ButtonMultiplayerInit OnDisconnectedFromServer");
        }


        // The lobby is reset to its init state only while this radio button is the active one;
        // SendMessage routes the call to Activate on this same object.
        UIRadioButton btn = gameObject.GetComponent<UIRadioButton>();

        if (btn.isActive)
        {
            gameObject.SendMessage("Activate");
        }

    }

    void OnFailedToConnect(NetworkConnectionError info)
    {
        if (!Manager.Instance.Release)
        {
            Debug.Log("ButtonMultiplayerInit : Failed To Connect info: " + info);
        }


        UIRadioButton btn = gameObject.GetComponent<UIRadioButton>();

        if (btn.isActive)
        {
            gameObject.SendMessage("Activate");
        }
    }


    void OnSelectItem()
    {
        NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        if (lobby)
        {
            // The grid is found by its object name, and the loop stops at the first match; the
            // selected item must carry a LevelInformation whose data holds maxPlayers.
            UIGridSelected[] grids = FindObjectsOfType(typeof(UIGridSelected)) as UIGridSelected[];
            foreach (UIGridSelected grid in grids)
            {
                if (grid.name == "NetworkLevelSelection")
                {
                    LevelInformation info = grid.Selected.GetComponent<LevelInformation>();
                    if (!Manager.Instance.Release)
                        {
                            Debug.Log("ButtonMultiplayerStart level changed to " + info.name);
                        }
                    GameObject labelObject = GameObject.Find("NetWorkMaxPlayersLabel");
                    if (labelObject)
                    {
                        UILabel maxPlayersLabel = labelObject.GetComponent<UILabel>();
                        maxPlayersLabel.text = info.data.maxPlayers.ToString();
                       
                    }
                    break;
                }
            }
        }
    }

    IEnumerator OnModeChanged()
    {

        // Polls every 0.1 seconds and leaves the loop only once this peer is the Photon master
        // client or a Unity Network client; otherwise it keeps waiting.
        while (!PhotonNetwork.isMasterClient && !Network.isClient)
        {
            yield return new WaitForSeconds(0.1f);
        }
        multiplayer_changeModeButton b = FindObjectOfType(typeof(multiplayer_changeModeButton)) as multiplayer_changeModeButton;
        if (b)
        {
            UILabel label = b.transform.FindChild("Label").GetComponent<UILabel>();
            NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        }
    }

    IEnumerator OnLapesChanged()
    {

        while (!PhotonNetwork.isMasterClient && !Network.isClient)
        {
            yield return new WaitForSeconds(0.1f);
        }
        multiplayer_changeLap b = FindObjectOfType(typeof(multiplayer_changeLap)) as multiplayer_changeLap;
        if (b)
        {
            UILabel label = b.transform.FindChild("Label").GetComponent<UILabel>();
            NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        }
    }

    IEnumerator OnMaxPlayerChanged()
    {

        while (!PhotonNetwork.isMasterClient && !Network.isClient)
        {
            yield return new WaitForSeconds(0.1f);
        }
        multiplayer_changeMaxPlayers b = FindObjectOfType(typeof(multiplayer_changeMaxPlayers)) as multiplayer_changeMaxPlayers;
        if (b)
        {
            UILabel label = b.transform.FindChild("Label").GetComponent<UILabel>();
            NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
            // The label text must parse as an integer because int.Parse throws on anything else;
            // for example "8" sets 8 max players.
            if (lobby) lobby.SetMaxPlayers(int.Parse(label.text));
        }
    }
}
