// Stand-in for Google Play Games for Unity: once activated it is Social.Active; its local player (id and name from static settings) authenticates at once; server auth code "serverauth-<id>".
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0, SignInRequired = 4 }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public string userName => PlayGamesPlatform.LocalPlayerName;
        public string id => PlayGamesPlatform.LocalPlayerId;
        public Texture2D image => null;
        public bool authenticated { get; internal set; }

        /// <summary>
        /// Sign-in always succeeds and the callback runs at once with true. The real plugin signs
        /// in through Google Play services and can fail or answer later.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        // The host's part: who signs in.
        public static string LocalPlayerId = "g0000000001";
        public static string LocalPlayerName = "Player";

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        // Achievement id -> last progress reported.
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();

        public ILocalUser localUser => m_LocalUser;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            if (callback != null) callback(m_LocalUser.authenticated);
        }

        /// <summary>
        /// Does nothing here, while the real plugin opens the Play Games achievements screen.
        /// </summary>
        public void ShowAchievementsUI() { }

        public void SignOut() { m_LocalUser.authenticated = false; }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback)
        {
            if (m_LocalUser.authenticated) callback(CommonStatusCodes.Success, "serverauth-" + LocalPlayerId);
            else callback(CommonStatusCodes.SignInRequired, null);
        }
    }

    public static class GooglePlayGamesUtil
    {
        public static void startImmersiveMode() { }
    }
}
