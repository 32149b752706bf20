// Stand-in for Unity's crash reports, Unity Crash Reporting and Unity Analytics SDK calls: the device's reports are host-added; calls are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        public readonly DateTime time;
        public readonly string text;

        static readonly List<CrashReport> s_Reports = new List<CrashReport>();

        CrashReport(DateTime time, string text) { this.time = time; this.text = text; }

        public static CrashReport[] reports => s_Reports.ToArray();
        public static void RemoveAll() => s_Reports.Clear();

        // The host's part: a crash report left by an earlier run.
        public static void Add(string text, DateTime time) => s_Reports.Add(new CrashReport(time, text));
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
