/*
 * A timed on-screen notice with a label, a texture, a sound and an animation. Set shows it,
 * refreshes the text and picture, and restarts the onScreenTime countdown. Update hides it and
 * clears both once the countdown reaches zero.
 */
using UnityEngine;
using System.Collections;

public class TimedObject : MonoBehaviour {
	
	public float onScreenTime = 2;
	public UILabel label;
	public UITextureDynamic texture;
	private LookAtTarget[] laserLookAtTarget;
	GameObject MAIN;
	GameSession session;

	
	void Start(){
		label = GetComponentInChildren<UILabel>();
		texture = GetComponentInChildren<UITextureDynamic>();
		MAIN = GameObject.Find("MAIN");
		
		session = GameSession.instance;
	}

	public void StopEffects(){
		if (audio.isPlaying) {
			audio.Stop();
			audio.loop = false;
		}
	}


	float lastChangePlayTime;
	string oldLValue;
	IEnumerator stopAudio(){
		// lastChangePlayTime moves forward with each new value, so the looping sound stops only
		// after twice the clip length passes without a change; a 0.5 s clip stops 1 s after the
		// last change.
		while (Time.realtimeSinceStartup - lastChangePlayTime < audio.clip.length * 2){
			yield return null;
		}
		
		audio.Stop ();
				
	}

	public void Set (string lVal, string tVal, bool playShot = false, bool playAnim = false) {
		
		gameObject.SetActive(true);
		if (oldLValue != lVal) {
			if (!audio.isPlaying){
				audio.loop = true;
				audio.Play ();
				StartCoroutine(stopAudio());
			}
			lastChangePlayTime = Time.realtimeSinceStartup;
		}
		oldLValue = lVal;

		if (playAnim && !animation.isPlaying){
			// lVal must parse as a float here; the animation is queued only for whole numbers, so
			// 3 plays and 2.5 does not.
			float v = float.Parse(lVal);
			if(v%1==0){
				animation.Play(AnimationPlayMode.Queue);
			}
			
		}else if(!playAnim && animation.isPlaying){//move anim also so if the player is alreay dead, anim wil stop
			animation.Stop ();
		}
		
		SetLabel(lVal);
		SetTexture (tVal);
		elapsedTime = onScreenTime;

		//Shoot lasers at player
		session.LaserOnPlayer();
	}
	

	
	public void SetLabel(string value){
		if (label.text== value) return;
		label.text = value;
		label.gameObject.SetActive(true);
	}
	public void SetTexture(string value){
		
		if (string.IsNullOrEmpty (value) || texture.File == value)
			return;
		
		texture.File = value;
		texture.gameObject.SetActive (true);
	}

	internal float elapsedTime;
	void Update () {
		
		elapsedTime -= Time.deltaTime;
		if (elapsedTime <= 0) {
			gameObject.SetActive(false);
			label.text = string.Empty;
			texture.File = string.Empty;
		}
	}
}
