// Stand-in for Unity's Application and Debug: host-set paths, platform, language and reachability, level loading without scene files, recorded URLs/quit, log callbacks (with the stack trace, as a player build gives it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Arabic = 1, English = 10 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // ---- host-set state ----
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string dataPath { get; } = AppContext.BaseDirectory;
        public static string temporaryCachePath { get; } = Path.Combine(Path.GetTempPath(), "unity-cache");
        public static string streamingAssetsPath { get; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string unityVersion => "4.6.9f1";
        public static bool runInBackground { get; set; }

        // Level names for index lookups (host may fill); levels loaded by name are appended.
        public static readonly List<string> levelNames = new List<string>();
        // Every level loaded, in order; every URL opened; whether Quit was called.
        public static readonly List<string> loadedLevels = new List<string>();
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested { get; private set; }
        // Raised when a level loads, after the old scene's objects are destroyed: the host builds that scene's objects here.
        public static event Action<string> SceneLoading;

        public static string loadedLevelName { get; private set; } = "";

        static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();

        static string NameOf(int index) => index >= 0 && index < levelNames.Count ? levelNames[index] : "Level" + index;
        public static void LoadLevel(string name) => pending.Add((name, null));
        public static void LoadLevel(int index) => LoadLevel(NameOf(index));
        public static AsyncOperation LoadLevelAsync(string levelName) { var op = new AsyncOperation(); pending.Add((levelName, op)); return op; }

        // Levels requested during a frame load at its end.
        internal static void DoPendingLoad()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var (name, op) in now)
            {
                int index = levelNames.IndexOf(name);
                // A name that has no scene is still loaded and appended here, whereas Unity
                // refuses a level that is missing from the build settings and logs an error.
                if (index < 0) { levelNames.Add(name); index = levelNames.Count - 1; }
                foreach (var go in GameObject.scene.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) Object.DestroyNow(go);
                loadedLevelName = name;
                Time.timeSinceLevelLoad = 0f;
                loadedLevels.Add(name);
                // This extra log line reaches the registered log callbacks; Unity itself does not
                // log level loads.
                Debug.Log("Loaded level " + name);
                SceneLoading?.Invoke(name);
                if (op != null) op.isDone = true;
                PlayerLoop.Broadcast("OnLevelWasLoaded", index, true);
            }
        }

        /// <summary>
        /// Only records the URL; nothing is opened, unlike Unity, which hands it to the system.
        /// </summary>
        public static void OpenURL(string url) => openedURLs.Add(url);
        /// <summary>
        /// Records the request, sends OnApplicationQuit and saves prefs, but the process keeps
        /// running, while Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            PlayerLoop.Broadcast("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        // ---- logging ----
        public static event LogCallback logMessageReceived;
        static LogCallback registered;
        public static void RegisterLogCallback(LogCallback handler) => registered = handler;
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            registered?.Invoke(condition, stack, type);
            logMessageReceived?.Invoke(condition, stack, type);
        }

        internal static void ResetState()
        {
            pending.Clear(); loadedLevels.Clear(); openedURLs.Clear();
            loadedLevelName = ""; quitRequested = false;
            platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.English; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneLoading = null; logMessageReceived = null; registered = null;
        }
    }

    public static class Debug
    {
        static void Write(object message, LogType type, string stack)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stack ?? Trace(), type);
        }

        // The stack as a player build gives it to the log callbacks: "Type:Method(ParamTypes)" a line, from the Debug call
        // to the frame loop (the engine's native side); the runtime's and the stand-in's inner frames left out.
        static string Trace()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var frame in new System.Diagnostics.StackTrace(2).GetFrames())
            {
                var m = frame.GetMethod();
                Type t = m?.DeclaringType;
                if (t == null) continue;
                if (t == typeof(PlayerLoop)) break;
                if (t.Namespace != null && (t.Namespace.StartsWith("System") || t.Namespace.StartsWith("Xunit"))) continue;
                if (t.Assembly == typeof(Debug).Assembly && !(t.IsVisible && m.IsPublic)) continue;
                sb.Append(t.FullName).Append(':').Append(m.Name).Append('(')
                  .Append(string.Join(", ", m.GetParameters().Select(p => p.ParameterType.Name))).Append(")\n");
            }
            return sb.ToString();
        }
        public static void Log(object message) => Write(message, LogType.Log, null);
        public static void LogWarning(object message) => Write(message, LogType.Warning, null);
        public static void LogError(object message) => Write(message, LogType.Error, null);
        public static void LogError(object message, Object context) => Write(message, LogType.Error, null);
        public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
