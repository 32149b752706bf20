// Stand-in for EZ Replay Manager: holds the mode, recording/playing state and the replay files asked for.
using System.Collections.Generic;

public static class EZReplayManager
{
    public static int mode;
    public static bool isRecording, isPlaying;
    public static int playSpeed;
    public static readonly List<string> savedFiles = new List<string>();
    public static string loadedFile;

    public static void record() { isRecording = true; isPlaying = false; }
    public static void stop() { isRecording = false; isPlaying = false; }
    public static void switchModeTo(int newMode) { mode = newMode; }

    public static void play(int speed, bool playImmediately, bool backwards, bool absolutePositioning)
    {
        playSpeed = speed;
        isRecording = false;
        isPlaying = playImmediately;
    }

    public static void saveToFile(string filename) { savedFiles.Add(filename); }
    public static void loadFromFile(string filename) { loadedFile = filename; }
}
