/*
 * Creates a Photon room for the track stored under gameTrack, then sends onSucceed to the sender
 * object. Create attaches a new instance to the sender, stores the callback names and simulates a
 * press, so callers need no prefab setup, but the sender must have a method named by onSucceed.
 */
using System.Collections;
using UnityEngine;

public class PhotonCreateRoomButton : MonoBehaviour
{
    public UILabel serverLabel;
    [HideInInspector]
    public GameObject sender;
    [HideInInspector]
    public string onSucceed;
    [HideInInspector]
    public string onFailed;

    void Start()
    {
        logFlurry();
    }


    void logFlurry()
    {
    }

    void OnEnable()
    {

    }

    IEnumerator create()
    {
        yield return NetworkLobby.Instance.StartCoroutine(NetworkLobby.Instance.Create_Room(PlayerPrefsWrapper.GetString("gameTrack")));
        // Runs only after NetworkLobby's Create_Room coroutine has finished; SendMessage with
        // default options logs an error when no receiver has that method.
        sender.SendMessage(onSucceed);
    }

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            PlayerPrefsWrapper.SetInt("A9", 1);
            StartCoroutine(create());
        }
    }



    public static void Create(GameObject sender, string onFinishCall, string onFailCall)
    {
        // Each call adds another component to the sender, so repeated calls leave several
        // instances attached.
        PhotonCreateRoomButton button = sender.AddComponent<PhotonCreateRoomButton>();
        button.sender = sender;
        button.onSucceed = onFinishCall;
        button.onFailed = onFailCall;
        button.OnPress(true);
    }
}
