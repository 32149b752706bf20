using UnityEngine;

/// <summary>
/// Adjust audio volume at the start of the game.
/// </summary>
public class AdjustAudioOnStart : MonoBehaviour
{
    /// <summary>
    /// Awake, so the volumes are set before any Start runs; a missing key gives 0.5.
    /// </summary>
    void Awake()
    {
        Settings.MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", .5F);
        Settings.SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume", .5F);
        Settings.VoiceVolume = PlayerPrefsWrapper.GetFloat("VoiceVolume", .5F);
    }
}
