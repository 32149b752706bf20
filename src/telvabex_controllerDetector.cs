/*
 * Reads sound and control settings from PlayerPrefs into this settings screen's sliders,
 * checkboxes and control-type radio buttons each time it is enabled, and writes user changes back
 * through the On… handlers that the widgets call. Most control handlers return early until
 * loadedfromPref is set at the end of the first detect(), so values applied while the widgets are
 * filled are not written back. The volume handlers are not gated: they store the value and push it
 * to every matching ControlAudioVolume and ControlAudioVolumeJava in the scene. Disabling saves
 * the preferences, and destroying asks the "MAIN" object to reload control settings. The static
 * _On… volume methods apply a volume without storing it.
 */
using UnityEngine;

public class telvabex_controllerDetector : MonoBehaviour
{
    public UIRadioButton keyboardButton;
    public UIRadioButton steeringButton;
    public UIRadioButton joystickButton;
    public UIRadioButton acceleratingButton;
    public UICheckboxDynamic autoAccelerate;
    public UICheckboxDynamic enableMoga;
    public UICheckboxDynamic autoVibration;
    public UICheckboxDynamic flipControl;
    public UICheckboxDynamic stableControl;
    //Slider
    public UISlider steeringSensitivity;
    public UISlider tiltSensitivity;
    public UISlider joypadSensitivity;
    public UISlider stableSlider;
    public UISlider musicVolume;
    public UISlider sfxVolume;

    /// <summary>
    /// Stays true for the rest of this component's life once set, so widget callbacks during later
    /// OnEnable refills do write back the values just read.
    /// </summary>
    private bool loadedfromPref;
    Vector3 temp;

    void Start()
    {
    }

    void OnEnable()
    {
        // All three volumes default to 0.5 when no value is stored; voice volume goes only to
        // Settings and has no slider here.
        Settings.MusicVolume = PlayerPrefsWrapper.GetFloat("MusicVolume", 0.5f);
        musicVolume.sliderValue = Settings.MusicVolume ;
        Settings.SFXVolume = PlayerPrefsWrapper.GetFloat("SFXVolume", 0.5f);
        sfxVolume.sliderValue = Settings.SFXVolume;
        Settings.VoiceVolume = PlayerPrefsWrapper.GetFloat("VoiceVolume", 0.5f);
        DoDetect();
    }

    void OnDestroy()
    {
        // Synchronize Mobile control settings on setting destroy.
        // This part of the code updateds car control based on latest setting changes.
        GameObject _main = GameObject.Find("MAIN");
        if (_main != null)
        {
            // DontRequireReceiver stops Unity from logging an error when "MAIN" has no
            // UpdateControlSettings handler.
            _main.SendMessage("UpdateControlSettings", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DoDetect()
    {
        detect();
    }

    void OnDisable()
    {
        // Saving on every hide stores all values the handlers wrote while the screen was open.
        PlayerPrefsWrapper.Save();
    }

    private void detect()
    {
        // Any string other than the four cases below activates no radio button.
        string s = RelayGUIInput.GetControllerType();

        switch (s)
        {
            case "Accelerometer":
                if (acceleratingButton)
                {
                    acceleratingButton.Activate();
                    acceleratingButton.activateOnEnable = true;
                }
                break;

            case "Joypad":
                if (joystickButton)
                {
                    joystickButton.Activate();
                    joystickButton.activateOnEnable = true;
                }
                break;

            case "Steering":
                if (steeringButton)
                {
                    steeringButton.Activate();
                    steeringButton.activateOnEnable = true;
                }
                break;

            case "Keyboard":
                if (keyboardButton)
                {
                    keyboardButton.Activate();
                    keyboardButton.activateOnEnable = true;
                }
                break;

            default:
                break;
        }

        // Flags are stored as the strings "true" and "false", and any other stored text reads as
        // false. The defaults are auto-accelerate off, Moga on, vibration on, flip off and
        // stability off.
        string _temp = PlayerPrefsWrapper.GetString("AutoAccelerate", "false");
        autoAccelerate.updateCheckbox(_temp == "true" ? true : false);
        

        _temp = PlayerPrefsWrapper.GetString("EnableMoga", "true");
        enableMoga.updateCheckbox(_temp == "true" ? true : false);

        _temp = PlayerPrefsWrapper.GetString("Vibration", "true");
        autoVibration.updateCheckbox(_temp == "true" ? true : false);

        _temp = PlayerPrefsWrapper.GetString("ControlFlip", "false");
        flipControl.updateCheckbox(_temp == "true" ? true : false);

        _temp = PlayerPrefsWrapper.GetString("CarStability", "false");
        stableControl.updateCheckbox(_temp == "true" ? true : false);

        // Sensitivities default to 0.5, and stability strength defaults to 1.0.
        float _temp2 = PlayerPrefsWrapper.GetFloat("SteeringSensitivity", 0.5f);
        steeringSensitivity.sliderValue = _temp2;

        _temp2 = PlayerPrefsWrapper.GetFloat("AccelerometerSensitivity", 0.5f);
        tiltSensitivity.sliderValue = _temp2;

        _temp2 = PlayerPrefsWrapper.GetFloat("JoypadSensitivity", 0.5f);
        joypadSensitivity.sliderValue = _temp2;

        _temp2 = PlayerPrefsWrapper.GetFloat("StableSensitivity", 1.0f);
        stableSlider.sliderValue = _temp2;

        // Set before the two calls below, so OnFlipControl writes the flip flag back, and
        // ToggleStability shows the stability slider only when the checkbox is checked.
        loadedfromPref = true;
        OnFlipControl(flipControl.isChecked);
        ToggleStability(stableControl.isChecked);
    }

    #region PARRAMETER CHANGER
    void OnVibration(bool c)
    {
        if (!loadedfromPref) return;
        PlayerPrefsWrapper.SetString("Vibration", (c) ? "true" : "false");
    }

    void OnAutoAccelerate(bool c)
    {
        if (!loadedfromPref) return;
        PlayerPrefsWrapper.SetString("AutoAccelerate", (c) ? "true" : "false");

        
    }

    void OnEnableMoga(bool c)
    {
        if (!loadedfromPref) return;
        PlayerPrefsWrapper.SetString("EnableMoga", (c) ? "true" : "false");
    }

    /// <summary>
    /// Not gated by loadedfromPref, so it stores the type even while detect() is activating a radio
    /// button.
    /// </summary>
    void OnControlType(string controlType)
    {
        PlayerPrefsWrapper.SetString("ControlType", controlType);
    }

    void OnFlipControl(bool c)
    {
        if (!loadedfromPref) return;

        PlayerPrefsWrapper.SetString("ControlFlip", (c) ? "true" : "false");
    }

    void OnJoypadSensitivityChange(float val)
    {
        if (!loadedfromPref) return;

        PlayerPrefsWrapper.SetFloat("JoypadSensitivity", val);
        Debug.Log("OnJoypadSensitivityChange " + val);
    }

    void OnSteeringSensitivityChange(float val)
    {
        if (!loadedfromPref) return;

        PlayerPrefsWrapper.SetFloat("SteeringSensitivity", val);
        Debug.Log("OnSteeringSensitivityChange " + val);
    }

    void OnTiltSensitivityChange(float val)
    {
        if (!loadedfromPref) return;
        PlayerPrefsWrapper.SetFloat("AccelerometerSensitivity", val);
        if (!Manager.Instance.Release)
        {
            Debug.Log("OnTiltSensitivityChange " + val);
        }
    }

    void OnStabilityChange(float val)
    {
        if (!loadedfromPref) return;
        PlayerPrefsWrapper.SetFloat("StableSensitivity", val);
        if (!Manager.Instance.Release)
        {
            Debug.Log("OnStableSensitivityChange " + val);
        }
        // Moving the slider turns stability on in RelayGUIInput and keeps the slider visible, but
        // leaves the stableControl checkbox as it is.
        ToggleStability(true);
    }

    void ToggleStability(bool c)
    {
        stableSlider.gameObject.SetActive(c);
        // Only one RelayGUIInput is updated; when none is active in the scene, only the slider's
        // visibility changes.
        RelayGUIInput guiInput = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
        if (guiInput != null)
        {
            guiInput.EnableStability(c);
        }
    }
	
	/// <summary>
	/// Writes the "MasterVolum" key and Settings.SFXVolume, then sets every ControlAudioVolume
	/// whatever its audio type; ControlAudioVolumeJava components and ChatButton are not touched.
	/// </summary>
	void OnMasterVolumChange(float val)
	{
		 PlayerPrefsWrapper.SetFloat ("MasterVolum",val);
         Settings.SFXVolume = val;
         if (!Manager.Instance.Release)
         {
             Debug.Log("OnMasterVolumChange " + val);
         }

         ControlAudioVolume[] audios = FindObjectsOfType(typeof (ControlAudioVolume)) as ControlAudioVolume[];
         if (audios != null && audios.Length > 0)
         {
             foreach (ControlAudioVolume audio in audios)
             {
                 audio.SetVolume(val);
             }
         }
	}

    /// <summary>
    /// Stores the value, tells the ChatButton if one exists, and changes only Music-type sources
    /// among both audio component kinds.
    /// </summary>
    void OnMusicVolumeChange(float val)
    {
        Settings.MusicVolume = val;
        PlayerPrefsWrapper.SetFloat("MusicVolume", val);

        ChatButton cb = FindObjectOfType(typeof(ChatButton)) as ChatButton;
        if (cb)
        {
            cb.OnVolumeChanged();
        }

   
        ControlAudioVolume[] audios = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
        if (audios != null && audios.Length > 0)
        {
            foreach (ControlAudioVolume audio in audios)
            {
                if (audio.audioType == ControlAudioVolume.AudioType.Music)
                {
                    audio.SetVolume(val);
                }
            }
        }

        ControlAudioVolumeJava[] audios_java = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
        if (audios_java != null && audios_java.Length > 0)
        {
            foreach (ControlAudioVolumeJava audio in audios_java)
            {
                if (audio.audioType == AudioTypeJava.Music)
                {
                    audio.SetVolume(val);
                }
            }
        }
    }

    /// <summary>
    /// Does the same as OnMusicVolumeChange but writes nothing to PlayerPrefs and needs no instance
    /// of this component.
    /// </summary>
    public static void _OnMusicVolumeChange(float val)
    {
        Settings.MusicVolume = val;   
        ChatButton cb = FindObjectOfType(typeof(ChatButton)) as ChatButton;
        if (cb)
        {
            cb.OnVolumeChanged();
        }

         ControlAudioVolume[] audios = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
        if (audios != null && audios.Length > 0)
        {
            foreach (ControlAudioVolume audio in audios)
            {
                if (audio.audioType == ControlAudioVolume.AudioType.Music)
                {
                    audio.SetVolume(val);
                }
            }
        }

        ControlAudioVolumeJava[] audios_java = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
        if (audios_java != null && audios_java.Length > 0)
        {
            foreach (ControlAudioVolumeJava audio in audios_java)
            {
                if (audio.audioType == AudioTypeJava.Music)
                {
                    audio.SetVolume(val);
                }
            }
        }
    }


    /// <summary>
    /// Works like the music handler but targets SFX-type sources and stores under "SFXVolume", the
    /// key OnEnable reads.
    /// </summary>
    void OnSFXVolumeChange(float val)
    {
        Settings.SFXVolume = val;
         PlayerPrefsWrapper.SetFloat ("SFXVolume",val);

         ChatButton cb = FindObjectOfType(typeof(ChatButton)) as ChatButton;
         if (cb)
         {
             cb.OnVolumeChanged();
         }

         ControlAudioVolume[] audios = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
         if (audios != null && audios.Length > 0)
         {
             foreach (ControlAudioVolume audio in audios)
             {
                 if (audio.audioType == ControlAudioVolume.AudioType.SFX)
                 {
                     audio.SetVolume(val);
                 }
             }
         }

         ControlAudioVolumeJava[] audios_java = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
         if (audios_java != null && audios_java.Length > 0)
         {
             foreach (ControlAudioVolumeJava audio in audios_java)
             {
                 if (audio.audioType == AudioTypeJava.SFX)
                 {
                     audio.SetVolume(val);
                 }
             }
         }
	}

    /// <summary>
    /// Applies an SFX volume without storing it, and logs the value outside release builds.
    /// </summary>
    public static void _OnSFXVolumeChange(float val)
    {
        Settings.SFXVolume = val;

        ChatButton cb = FindObjectOfType(typeof(ChatButton)) as ChatButton;
        if (cb)
        {
            cb.OnVolumeChanged();
        }

        if (!Manager.Instance.Release)
        {
            Debug.Log("OnSFXVolumeChange " + val);
        }

        ControlAudioVolume[] audios = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
        if (audios != null && audios.Length > 0)
        {
            foreach (ControlAudioVolume audio in audios)
            {
                if (audio.audioType == ControlAudioVolume.AudioType.SFX)
                {
                    audio.SetVolume(val);
                }
            }
        }

        ControlAudioVolumeJava[] audios_java = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
        if (audios_java != null && audios_java.Length > 0)
        {
            foreach (ControlAudioVolumeJava audio in audios_java)
            {
                if (audio.audioType == AudioTypeJava.SFX)
                {
                    audio.SetVolume(val);
                }
            }
        }
    }

     /// <summary>
     /// Only stores the value and tells ChatButton; no audio sources in the scene are adjusted
     /// here.
     /// </summary>
     void OnVoiceVolumeChange(float val)
	{
		Settings.VoiceVolume = val;
        PlayerPrefsWrapper.SetFloat("VoiceVolume", val);

        ChatButton cb = FindObjectOfType(typeof(ChatButton)) as ChatButton;
        if (cb)
        {
            cb.OnVolumeChanged();
        }   
    }
    #endregion
}
