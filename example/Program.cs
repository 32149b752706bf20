// The start: runs the game server stand-in on this machine and boots the game until it opens the garage.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        using var server = GameServer.Server.Start();
        Host.Reset(server.Url, Path.Combine(Path.GetTempPath(), "drift-game-data"));
        Application.SceneLoading += level => Console.WriteLine("== scene loaded: " + level);
        Host.Start();
        PlayerLoop.Frame();
        // On the first run the game asks for a language: the player picks English.
        foreach (LanguageButton button in UnityEngine.Object.FindObjectsOfType<LanguageButton>())
            if (button.name == "English") button.SendMessage("OnClick");
        bool garage = PlayerLoop.RunUntil(() => NetworkChecker.IsGarage(Application.loadedLevelName), 60);
        Console.WriteLine(garage ? "== garage open, player " + ConfigFile.UserId : "== the garage did not open");
        if (!garage) return 1;
        // The services the splash scene left running: the inbox signs in and the chat connects with the player's id.
        bool inbox = PlayerLoop.RunUntil(() => InboxManager.instance != null && InboxManager.instance.authenticated, 30);
        Console.WriteLine(inbox ? "== inbox signed in, player " + ConfigFile.UserId : "== the inbox did not sign in");
        bool chat = PlayerLoop.RunUntil(() => ChatManager.Instance != null && ChatManager.Instance.chatClient.CanChat, 30);
        Console.WriteLine(chat ? "== chat connected, user " + ChatManager.Instance.chatClient.UserId : "== the chat did not connect");
        return inbox && chat ? 0 : 1;
    }
}
