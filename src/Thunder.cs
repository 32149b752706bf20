/*
 * Triggers thunder at random: each frame one random draw may flash the prefab for half a second
 * and play a random clip at the SFX volume.
 */
using UnityEngine;
using System.Collections;

public class Thunder : MonoBehaviour {

	public AudioClip[] ThunderSound;
	public GameObject Thunderprefab;
	public int randomnumber =10;
	public int randomrange =50;
	private int randomcheck ;
	private AudioSource mainAudio;
	private int randomaudio;
	
	// Use this for initialization
	void Start ()
	{
		mainAudio = gameObject.GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	 	// The int overload excludes the top value, so with the defaults 10 and 50 the chance is 1
	 	// in 50 per frame.
	 	randomcheck = (int)Random.Range (0,randomrange);
		if(randomnumber == randomcheck)
       	 {
			PlayThunder();
		}

	}
	
	IEnumerator Thunderstart()
	{
		Thunderprefab.SetActive(true);
		yield return new WaitForSeconds(0.5f); 
		Thunderprefab.SetActive(false);
	}
	
	void PlayThunder()
	{
		// Skipped while a clip is still playing, so thunders never overlap.
		if(mainAudio.isPlaying == false)
		{
			StopAllCoroutines();
			StartCoroutine(Thunderstart());
			randomaudio = (int)Random.Range (0,ThunderSound.Length);
			mainAudio.clip = ThunderSound [randomaudio];
			mainAudio.volume=Settings.SFXVolume;
			mainAudio.Play ();
		}
	}
}
