/*
 * Each call to OnVolumeChanged copies the current SFX, music and voice volumes from Settings into
 * private fields, overwriting the earlier values.
 */
using UnityEngine;

public class ChatButton : MonoBehaviour
{
    private float orginalSFXVolume;
    private float orginalMusicVolume;
    private float orginalVoiceVolume;

    private bool fading = false;

    public void OnVolumeChanged()
    {
        orginalSFXVolume = Settings.SFXVolume;
        orginalMusicVolume = Settings.MusicVolume;
        orginalVoiceVolume = Settings.VoiceVolume;
    }
}
