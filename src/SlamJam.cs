/*
 * Plays a looping music clip from Resources on the car's speaker. For the locally owned networked
 * car it also repeats its state to other players over Photon every 5 seconds. Clicking the object
 * cycles to the next stored track or stops playback, and the choice is kept in PlayerPrefsWrapper
 * under key. Every play or stop goes through PlaySong, which restarts LoadAudio and the broadcast
 * loop.
 */
using UnityEngine;
using System.Collections;

public class SlamJam: MonoBehaviour {
	public int defaultTrack;
	private int selected = -1;
	public string key = "SelectedSlam";
	public string[] audios = new string[] {
		"dubstep"
	};
	public AudioSource audiosrc;
	public GameObject speaker;
	private bool isMute = true;
	private bool shouldRepeat;
	private NetworkRigidbody rigid;

	void Awake() {
		Debug.Log("Awake");
	}

	void Start() {
		rigid = GetComponentInParent<NetworkRigidbody>();

		string music = "NOMUSIC";
		if (PhotonNetwork.connected) {
			if (rigid && rigid.photonView && rigid.photonView.isMine) {
				isMute = true;
				selected = PlayerPrefsWrapper.GetInt(key, defaultTrack);
				if (selected >= 0 && selected < audios.Length && !isMute) {
					music = audios [selected];
				}
				StartCoroutine(SendStateLoop());
			} else {
				// Remote copies turn off their collider, so OnMouseDown clicks only reach the
				// owner's car.
				collider.enabled = false;
			}
		} else {
			isMute = true;
			selected = PlayerPrefsWrapper.GetInt(key, defaultTrack);
			if (selected >= 0 && selected < audios.Length && !isMute) {
				music = audios [selected];
			}
		}
		PlaySong(music);
	}

	IEnumerator SendStateLoop() {
		// The track name is read once when the loop starts, which is why PlaySong restarts the
		// loop after each change.
		string audio = "NOMUSIC";
		if (selected >= 0 && selected < audios.Length) {
			audio = audios [selected];
		}
		while (true) {
			yield return new WaitForSeconds(5.0f);
			if (isMute) {
				rigid.photonView.RPC("stopSlamJam", PhotonTargets.Others);
			} else {
				rigid.photonView.RPC("playSlamJam", PhotonTargets.Others, audio);
			}
		}	
	}

	void OnMouseDown() {
		// Change Radio Song
		if (isMute) {
			ChangeSong ();
			if (PhotonNetwork.connected) {
				if (rigid && rigid.photonView && rigid.photonView.isMine) {
					if (RadioChanger.instance != null) {
						// This mutes the separate radio so only this track plays, and only for the
						// owner or when offline.
						RadioChanger.instance.Mute ();
					}
				}
			} else {
				if (RadioChanger.instance != null) {
					RadioChanger.instance.Mute ();
				}
			}
		} else {
			StopSong ();
		}
	}

	public float thisPitch = 1.0f;

	void Update ()
	{
		// Scaling pitch by timeScale makes the music slow down and speed up with game time.
		audiosrc.pitch = thisPitch * Time.timeScale;
	}

	public void PlaySong(string songname) {
		// StopAllCoroutines also ends any running SendStateLoop, so only one broadcast loop exists
		// after each call.
		StopAllCoroutines ();
		StartCoroutine (LoadAudio (songname));
		if (rigid && rigid.photonView && rigid.photonView.isMine) {
			StartCoroutine(SendStateLoop());
		}
	}

	public void StopSong() {
		string song = "NOMUSIC";
		isMute = true;
		if (PhotonNetwork.connected) {
			if (rigid && rigid.photonView && rigid.photonView.isMine) {
				rigid.photonView.RPC("stopSlamJam", PhotonTargets.Others);
			}
		}
		PlaySong (song);
	}

	public void ChangeSong() {
		string song = "NOMUSIC";
		isMute = false;
		if (PhotonNetwork.connected) {
			if (rigid && rigid.photonView && rigid.photonView.isMine) {
				selected = PlayerPrefsWrapper.GetInt(key, defaultTrack);
				// Advances the stored index and wraps it: with three tracks, 2 becomes 0, and a
				// stored -1 becomes 0.
				if (selected < audios.Length - 1) {
					selected += 1;
				} else {
					selected = 0;
				}
				PlayerPrefsWrapper.SetInt(key, selected);

				if (selected >= 0 && selected < audios.Length && !isMute) {
					song = audios [selected];
				}
				rigid.photonView.RPC("playSlamJam", PhotonTargets.Others, song);
			}
		} else {
			selected = PlayerPrefsWrapper.GetInt(key, defaultTrack);
			if (selected < audios.Length - 1) {
				selected += 1;
			} else {
				selected = 0;
			}
			PlayerPrefsWrapper.SetInt(key, selected);
			
			if (selected >= 0 && selected < audios.Length && !isMute) {
				song = audios [selected];
			}
		}

		PlaySong(song);
	}
	
	IEnumerator LoadAudio(string audioFile) {
		// isMute follows the song name, so every PlaySong call also sets the mute state seen by
		// OnMouseDown and SendStateLoop.
		isMute = (audioFile == "NOMUSIC");
		audiosrc.Stop();
		if (audioFile != "NOMUSIC") {
			AudioClip music = (AudioClip) Resources.Load(audioFile, typeof(AudioClip));
			audiosrc.clip = music;
			audiosrc.loop = true;
			audiosrc.Play();
			shouldRepeat = true;
		} else {
			shouldRepeat = false;
		}
		speaker.SetActive(!isMute);
		yield return null;
	}
}
