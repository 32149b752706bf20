// Stand-in for Unity's crash reports, Unity Crash Reporting and Unity Analytics SDK calls: there are no crash reports; calls are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        public readonly DateTime time;
        public readonly string text;

        public static CrashReport[] reports => new CrashReport[0];
        public static void RemoveAll() { }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static readonly List<string> calls = new List<string>();

        public static void Init(string cloudProjectId, string appVersion = "", string customLogHeader = "") =>
            calls.Add("Init(" + cloudProjectId + ", " + appVersion + ", " + customLogHeader + ")");
    }
}

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static readonly List<string> calls = new List<string>();

        public static void StartSDK(string appId) => calls.Add("StartSDK(" + appId + ")");
    }
}

// `using UnityEngine.UI;` must compile; no type from it is used, but a namespace only exists in an assembly through a type.
namespace UnityEngine.UI
{
    internal static class NamespaceAnchor { }
}
