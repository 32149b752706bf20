// Stand-in for the Everyplay gameplay-recording SDK: records whether a recording runs and each call made.
using System.Collections.Generic;

public static class Everyplay
{
    public static readonly List<string> Calls = new List<string>();
    static bool recording;

    public static bool IsRecording() => recording;
    public static void StartRecording() { Calls.Add("StartRecording"); recording = true; }
    public static void StopRecording() { Calls.Add("StopRecording"); recording = false; }
}
