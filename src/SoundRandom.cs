using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundRandom : MonoBehaviour
{
	float nextSoundChange;
	public float RandomStart     = 10.0f;
	public float RandomEnd     = 20.0f;
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		// Toggles mute at random gaps of RandomStart to RandomEnd seconds. The first toggle
		// happens on the first frame.
		if (Time.time > nextSoundChange)
		{
			gameObject.audio.mute    =  !gameObject.audio.mute;

			nextSoundChange            = Time.time + Random.Range(RandomStart, RandomEnd);
		}
	}
}
