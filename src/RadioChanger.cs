/*
 * Plays background music clips loaded from Resources and cycles each click through playing the
 * next track, looping the current one and mute. The selected index and the mute and loop flags are
 * kept in PlayerPrefsWrapper under key with "_Mute" and "_Loop" suffixes, so the state survives
 * scene loads. LoadAudio is the single place that starts or stops the AudioSource and updates the
 * icon. Update moves to the next track when a non-looping one ends. Icon names depend on whether
 * the loaded level is a garage.
 */
using UnityEngine;
using System.Collections;

public class RadioChanger : MonoBehaviour 
{
	void OnLevelWasLoaded(int level)
	{
		if(!NetworkChecker.IsGarage(Application.loadedLevelName))
		{
			MusicOn = "MusicIcon";
			MusicOff = "MuteIcon";
		}
		else
		{
			MusicOn = "music";
			MusicOff = "music_off";
		}
	}

	public int defaultTrack;
	public string[] audios;
	/// <summary>
	/// Sprite or texture names for the playing, muted and looping icons; OnLevelWasLoaded
	/// overwrites the playing and muted names.
	/// </summary>
	public string MusicOn = "music";
	
    public string MusicOff = "music_off";

	public string MusicLoop = "music_loop";

	/// <summary>
	/// Base PlayerPrefs key; "_Mute" and "_Loop" are appended for the other two flags.
	/// </summary>
	public string key = "SelectedRadio";
	private int selected = -1;
	
	private UITextureDynamic texture;
	private UISprite sprite;
	
	public float thisPitch=1f;
	
	private ControlAudioVolume controlAudioVolume;
	internal static RadioChanger instance;
	
	/// <summary>
	/// Set after a non-looping clip starts; Update then advances to the next track once playback
	/// stops.
	/// </summary>
	private bool shouldRepeat;
	
	private bool isMute;
	private bool isLoop;
	
	void Awake() 
	{
		instance = this;
		
		sprite = this.GetComponentInChildren<UISprite>();
		texture = this.GetComponentInChildren<UITextureDynamic>();
		controlAudioVolume = this.GetComponent<ControlAudioVolume>();
		
		selected = PlayerPrefsWrapper.GetInt(key, this.defaultTrack);
		string audioFile = "NOMUSIC";
		
		isMute = PlayerPrefsWrapper.GetInt(key+"_Mute", 0) == 1;
		isLoop = PlayerPrefsWrapper.GetInt(key + "_Loop", 0) == 1;
		
		// A saved mute or an out-of-range index leaves "NOMUSIC", which makes LoadAudio stop
		// playback.
		if (selected >= 0 && selected < audios.Length && !isMute) 
		{
			audioFile = audios[selected];
		}
			
		
		StopAllCoroutines();
		// ignoreLoop is true so a saved loop state still loads and starts the saved track at
		// startup.
		StartCoroutine(this.LoadAudio(audioFile, true));		
				
	}
	
	IEnumerator LoadAudio(string audioFile, bool ignoreLoop = false)
	{
		// Refreshes the icon names for the current level before any of them is used.
		this.OnLevelWasLoaded(0);
		if (audioFile != "NOMUSIC")
		{
			// When looping is on and not ignored, the current clip keeps playing and only the loop
			// flag and icon below change; this is how a click switches to looping without
			// restarting the track.
			if(!isLoop || ignoreLoop)
			{
				this.audio.Stop();
			
				if (sprite)
				{
					sprite.spriteName = MusicOn;
				}
				
				if (texture)
				{
					texture.File = MusicOn;
				}
				
				ResourceRequest loader = Resources.LoadAsync(audioFile, typeof(AudioClip));
				yield return loader;
				AudioClip clip = (AudioClip)loader.asset;
		        this.audio.clip = clip;
		        this.audio.Play();
				
				shouldRepeat = true;
				yield return null;
			}
		}
		else
		{
			this.audio.Stop();
			this.audio.loop = false;
				
			if (sprite)
			{
				sprite.spriteName = MusicOff;
			}
				
			if (texture)
			{
				texture.File = MusicOff;
			}
			
			shouldRepeat = false;
		}
		
		if(isLoop)
		{
			this.audio.loop = true;
			shouldRepeat = false;
			
			if (sprite)
			{
				sprite.spriteName = MusicLoop;
			}
				
			if (texture)
			{
				texture.File = MusicLoop;
			}
		}
	}
	
	public void Mute()
	{
		// From playing a click only loops the track, so clicks go on until the radio is muted.
		while(!isMute)
		{
			OnClick();
		}
	}
	
	private void OnClick()
	{
		string audioFile = "NOMUSIC";
	
		if(isMute)
		{
			selected = PlayerPrefsWrapper.GetInt (key, this.defaultTrack);
			if (selected < (audios.Length-1) )
			{
				selected++;
			} 
			else 
			{
				selected = 0;
			}
							
		PlayerPrefsWrapper.SetInt(key, selected);
		
		PlayerPrefsWrapper.SetInt(key + "_Mute", 0);
		
		PlayerPrefsWrapper.SetInt(key+"_Loop",0);
		
		if (selected >= 0 && selected < audios.Length) 
			{
				audioFile = audios[selected];
			}
			
			isMute = false;
			isLoop = false;
		}
		else if(!isLoop)
		{
			selected = PlayerPrefsWrapper.GetInt (key, this.defaultTrack);
			if (selected >= 0 && selected < audios.Length) 
			{
				audioFile = audios[selected];
			}
			
			
			PlayerPrefsWrapper.SetInt(key+"_Loop", 1);
			
			PlayerPrefsWrapper.SetInt(key+"_Mute", 0);
			
			isLoop = true;
			isMute = false;
		}
		else 
		{
			PlayerPrefsWrapper.SetInt(key+"_Mute", 1);
			
			PlayerPrefsWrapper.SetInt(key+"_Loop", 0);
			
			isLoop = false;
			isMute = true;
		}
		
		StopAllCoroutines();
		StartCoroutine(this.LoadAudio(audioFile));
		
	}
	
	void Update()
	{
		// Only for non-looping playback; the same wraparound as OnClick picks the next track, and
		// the new index is saved.
		if (shouldRepeat && !audio.isPlaying) 
		{
			if (selected < (audios.Length-1) ) 
			{
				selected++;
			} 
			else 
			{
				selected = 0;
			}
			PlayerPrefsWrapper.SetInt(key, selected);
			
			string audioFile = "NOMUSIC";
			if (selected >= 0 && selected < audios.Length) 
			{
				audioFile = audios[selected];
			}
			
			
			shouldRepeat = false;
			StopAllCoroutines();
			StartCoroutine(this.LoadAudio(audioFile));
		}
		
		// Music pitch follows Time.timeScale: a scale of 0.5 halves the pitch.
		audio.pitch = thisPitch*Time.timeScale;
	}
	
	public void LoadSong(string songName)
	{
	}
}
