/*
 * Scales every AudioSource on this object by a shared per-category volume and plays the main clip,
 * swapping in a language-specific clip when one applies. Start calls Awake2, which loads Music,
 * SFX and Voice volumes from player prefs into the static Settings once per run, records each
 * source's starting volume, then applies the category's volume through SetVolume. Update
 * optionally ties pitch to the game's time scale.
 */
using UnityEngine;
using System.Collections;

public class ControlAudioVolume : MonoBehaviour {
	public enum AudioType{
		SFX,
		Music,
		Voice
	}
	public AudioType audioType;
	
	AudioSource[] audios;
	/// <summary>
	/// Starting volumes, index-matched to audios, so SetVolume always multiplies the original
	/// value: a source starting at 0.8 with master 0.5 gets 0.4, and calling again with 0.5 still
	/// gives 0.4, not 0.2.
	/// </summary>
	float[] init_volumes;
	
	public bool changePitch;
	/// <summary>
	/// Update sets pitch to originalPitch times Time.timeScale, clamped to minPitch..maxPitch; with
	/// all three left at 1 the pitch stays 1, while with min 0.5 and max 1.5 a time scale of 0.5
	/// gives 0.5.
	/// </summary>
	public float originalPitch=1;
	public float minPitch=1;
	public float maxPitch=1;

	void Awake() {
		// Start plays the clip again only when it is set to play on awake.
		if(audio!=null){audio.Stop();}
	}

	void Awake2(){
		// Settings is static, so only the first component to get here reads the prefs, with 0.5
		// used when a key is missing.
		if(!Settings.Initialized){
			Settings.MusicVolume=PlayerPrefsWrapper.GetFloat("MusicVolume",0.5f);
			Settings.SFXVolume=PlayerPrefsWrapper.GetFloat("SFXVolume",0.5f);
			Settings.VoiceVolume=PlayerPrefsWrapper.GetFloat("VoiceVolume",0.5f);
			Settings.Initialized=true;
		}
		audios=GetComponents<AudioSource>();
		if(audios!=null && audios.Length>0){
			init_volumes=new float[audios.Length];
			for(int i=0;i<audios.Length;i++){
				init_volumes[i]=audios[i].volume;
			}
			
			// Music is the fallback when the type is neither SFX nor Voice.
			float volume=Settings.MusicVolume;
			if(audioType==AudioType.SFX){
				volume=Settings.SFXVolume;
			}
			else if(audioType==AudioType.Voice){
				volume=Settings.VoiceVolume;
			}
			SetVolume(volume);
		}

	}
	
	void Start(){
		Awake2();
		// A clip plays only when the main source has a clip and playOnAwake is set.
		if(audio!=null && audio.clip!=null && audio.playOnAwake){
			AudioLocalization al = GetComponent<AudioLocalization>();
			if(al!=null){
				// A localized clip is used only when the current language appears in the
				// component's language list; otherwise the assigned clip plays unchanged.
				if(utiles.Find<LanguageCode>(al.languageCode,Translations.CurrentLanguage)){
					
					// The Resources path is the language code, a slash, then the clip's own name.
					string aFile = Translations.CurrentLanguage + "/" +  audio.clip.name; 
					StartCoroutine(PlayAudio(aFile));
				}else{
					audio.Play();	
				}
			}else{
				audio.Play();	
			}
	
		}
	}
	
	IEnumerator PlayAudio(string aFile)
	{
		audio.clip = (AudioClip)Resources.Load(aFile, typeof(AudioClip));
		audio.Play();		
		yield return null;
	}
	
	public void SetVolume(float masterVolume){
		// Does nothing until Awake2 has filled audios, so a call made before Start changes no
		// volume.
		if(audios!=null && audios.Length>0){
			for(int i=0;i<audios.Length;i++){
				audios[i].volume=init_volumes[i]*masterVolume;
			}
		}
	}

	void Update(){
		if(changePitch && audio!=null){
			audio.pitch=Mathf.Clamp(originalPitch*Time.timeScale,minPitch,maxPitch);
		}
	}


}
