// Stand-in for the Everyplay gameplay-recording SDK: records whether a recording runs.
public static class Everyplay
{
    static bool recording;

    public static bool IsRecording() => recording;
    public static void StartRecording() { recording = true; }
    public static void StopRecording() { recording = false; }
}
