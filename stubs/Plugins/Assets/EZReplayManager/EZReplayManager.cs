// Stand-in for EZ Replay Manager: takes the recorder's calls; nothing is recorded or played here.
public static class EZReplayManager
{
    public static void record() { }
    public static void stop() { }
    public static void switchModeTo(int newMode) { }
    public static void play(int speed, bool playImmediately, bool backwards, bool absolutePositioning) { }
    public static void saveToFile(string filename) { }
    public static void loadFromFile(string filename) { }
}
