/// <summary>
/// ControlAudioVolume on sounds played through the Java bridge: the same per-category volume, so the
/// settings screen sets both kinds alike.
/// </summary>
public class ControlAudioVolumeJava : ControlAudioVolume
{
}
