/// <summary>The categories of ControlAudioVolumeJava, the same values as ControlAudioVolume.AudioType.</summary>
public static class AudioTypeJava
{
	public const ControlAudioVolume.AudioType SFX = ControlAudioVolume.AudioType.SFX;

	public const ControlAudioVolume.AudioType Music = ControlAudioVolume.AudioType.Music;
}
