/*
 * Pressing starts a coroutine that waits for region selection to finish, connects the lobby, polls
 * every half second until Photon reports a connection, then removes the progress display and
 * switches the GUI to the create-game screen. Any connect coroutine on PhotonShowAllRoomsButton is
 * stopped first so the two buttons do not connect at once.
 */
using System.Collections;
using UnityEngine;

public class PhotonCreateHostButton : MonoBehaviour
{

    Manager m;
    GuiManager gui;
    bool pressed = false;
    public static float clickTimeDuration = 0.5f;
    public static float lastClickedTime;

    // Use this for initialization
    void Start()
    {
    }

    void OnPress(bool isPressed)
    {

        if (isPressed)
        {
            pressed = true;
            GameManager.roomType = string.Empty;
            // Started by name so it can be stopped by name with StopCoroutine("connect").
            StartCoroutine("connect");
        }
    }


    IEnumerator connect()
    {
        PhotonShowAllRoomsButton.Instance.StopCoroutine("connect");

        while (NetworkLobby.FindingBestRegion == true)
        {
            yield return null;
        }
        NetworkLobby.Connect();


        while (PhotonNetwork.connected == false)
        {
            yield return new WaitForSeconds(0.5f);
        }

        GuiManager.DestroyLastProgress();

        GameManager.gameType = "multiplayer";
        GuiManager.SetGui("photon_CreateGame", "photon_multiplayer_menu");

        // A much larger value than the 0.2 used by gesture handlers, holding off camera rotation
        // on the create-game screen.
        CameraRotate.instance.DisableRotating = 1000f;
    }





    void OnDestroy()
    {
    }


    private void OnJoinedRoom()
    {
        UIClickParentLocker.clearClick(this);
    }

}
