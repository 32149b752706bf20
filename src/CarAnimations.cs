using UnityEngine;

/// <summary>Animated parts of a car (spoilers, doors): StartAnimation plays them when the race car is set up.</summary>
public class CarAnimations : MonoBehaviour
{
	/// <summary>Clip to play; empty plays the default clip.</summary>
	public string clipName = string.Empty;

	public void StartAnimation()
	{
		Animation anim = animation;
		if (anim == null)
		{
			anim = GetComponentInChildren<Animation>();
		}
		if (anim == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(clipName))
		{
			anim.Play();
		}
		else
		{
			anim.Play(clipName);
		}
	}
}
