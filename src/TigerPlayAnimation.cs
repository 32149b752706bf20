/*
 * Task that plays one clip on Owner.animation, with an optional one-shot sound loaded from
 * Resources, and sets Done once the clip stops playing or its time reaches its length; its Update
 * is called from the caller's Update through SubTasks.
 */
using UnityEngine;

public class TigerPlayAnimation : TigerTask
{
	public string     AnimName;
	public string     AudioName;
	public float	  FadeTime;
	private AnimationState  anim;
	private float     elapsed  = 0.0f;
	private float     animLength = 1.0f;

	public override void Start(TigerTask caller)
	{
		base.Start(caller);

		anim = Owner.animation[AnimName];
		// A missing clip sets Done at once, so a WaitDone on this task ends without waiting.
		if (anim == null)
		{
			Debug.LogError("Animation " + AnimName + " not found ");
			Done = true;
			return;
		}

		anim.wrapMode = WrapMode.Default;
		Owner.animation.Play(AnimName);
		animLength = anim.length;
		Debug.Log("Play Animation " + AnimName);

		if (!string.IsNullOrEmpty(AudioName))
		{
			AudioClip sound = Resources.Load<AudioClip>(AudioName) as AudioClip;
			if (sound != null)
			{
				Owner.audio.PlayOneShot(sound);
			}
			else
			{
				Debug.LogError("Audio " + AudioName + " not found");
			}
		}
	}

	public override void Update()
	{
		if (!Owner.animation.IsPlaying(AnimName))
		{
			Progress = 100.0f;
			Done     = true;
			return;
		}

		if (anim.time >= anim.length)
		{
			Progress = 100.0f;
			Done = true;
			return;
		}
	}

	public override void End()
	{
	}
}
