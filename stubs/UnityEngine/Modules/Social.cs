// Stand-in for Unity's Social API: Social forwards to the active platform; the default platform is a local one whose user
// (id and name from host-settable values) authenticates at once.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    public class Local : ISocialPlatform
    {
        // The host's part: who the local player is.
        public static string playerId = "local-player";
        public static string playerName = "Player";

        class LocalUser : ILocalUser
        {
            public string userName => playerName;
            public string id => playerId;
            public Texture2D image => null;
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        readonly LocalUser m_User = new LocalUser();

        // Achievement id -> last progress reported.
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public ILocalUser localUser => m_User;

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get => s_Active ??= new Local();
            set => s_Active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) =>
            Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
