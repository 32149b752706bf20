/*
 * Plays a looping horn sound while the sibling CarControl reports honkHorn, and stops it
 * otherwise; Start finds a child AudioSource named Horn when none is assigned.
 */
using UnityEngine;

public class Horn : MonoBehaviour {
	private CarControl carControl;
	public AudioSource aSource;

	void Start (){
		if ( carControl == null)
			carControl = GetComponent<CarControl>();

		if ( aSource== null)
			aSource = utiles.findChildByName<AudioSource>(transform,"Horn", false);

		if ( aSource != null) {
			aSource.Stop ();
			aSource.loop = true;
		}

	}
	
	void Update () {
		if (carControl == null || aSource == null) return;
		
		if (carControl.honkHorn) {
			// The isPlaying check stops Play from restarting the clip every frame.
			if (!aSource.isPlaying) aSource.Play ();
		} else if (aSource.isPlaying) {
			aSource.Stop();
		}
	}
}
