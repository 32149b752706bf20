// The host's part of the start, as Unity would do it: builds the objects each scene holds and runs frames.
using System.IO;
using UnityEngine;

public static class Host
{
    // A fresh engine whose game data lives in dataPath and whose server is serverUrl.
    public static void Reset(string serverUrl, string dataPath)
    {
        PlayerLoop.Reset();
        PhotonCloud.Reset();
        VendorStandIns.Sdks.Reset();
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        Social.Active = null;
        FingerGestures.Touches.Clear();
        Application.persistentDataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Application.SceneLoading += BuildScene;
        PlayerPrefs.SetString("ServerUrl", serverUrl);
        PlayerPrefs.SetString("MoreGamesUrl", serverUrl);
        PhotonCloud.WebHooksUrl = serverUrl;   // the Photon app's webhooks go to the game server
    }

    // The first scene: it holds CheckLanguage.
    public static void Start()
    {
        new GameObject("CheckLanguage").AddComponent<CheckLanguage>();
    }

    // What the scene file of each level would hold.
    public static void BuildScene(string level)
    {
        if (level == "SplashScene")
        {
            // The game's manager prefab: Manager, GuiManager and its message label.
            Object.Instantiate(Resources.Load("manager", typeof(GameObject)));
            new GameObject("ConfigManager").AddComponent<ConfigManager>();
            new GameObject("InAppRecieptManager").AddComponent<InAppRecieptManager>();
            new GameObject("AdManager").AddComponent<AdManager>();
            new GameObject("InternetReachableChecker").AddComponent<InternetReachableChecker>();
            new GameObject("PlayerHeartbeat").AddComponent<PlayerHeartbeat>();
            // GetToken answers NetworkChecker's sign-ins, so it rides on its object, which is kept across scenes.
            new GameObject("NetworkChecker", typeof(NetworkChecker), typeof(GetToken));
            // The services kept across scenes that the game finds through their static instance: the chat (with its word
            // filter and the clubs, which ride on its object), the inbox (with the badges it signs in for), its clock check
            // and the multiplayer lobby.
            new GameObject("ChatManager", typeof(ChatManager), typeof(ChatFilter), typeof(DriftClubManager));
            new GameObject("InboxManager", typeof(InboxManager), typeof(BadgesSystem));
            new GameObject("SpeedHackChecker").AddComponent<SpeedHackChecker>();
            new GameObject("NetworkLobby").AddComponent<NetworkLobby>();
        }
    }
}
