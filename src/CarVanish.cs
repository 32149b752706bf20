/*
 * Mirrors the sibling CarControl's visible flag into the animator's "Visible" bool, and plays a
 * cloak or uncloak sound each time that flag changes.
 */
using UnityEngine;

public class CarVanish : MonoBehaviour {
	private CarControl carControl;
	public Animator anim;
	public AudioClip cloak;
	public AudioClip uncloak;
	public AudioSource Cloaker;
	private bool visible = true;

	// Use this for initialization
	void Start ()
	{
		if (carControl == null)
		{
			carControl = GetComponent<CarControl>();
		}

		// Starting visible matches the cached value, so no sound plays on the first frame.
		carControl.visible = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (carControl == null || anim == null)
		{
			return;
		}

		if (carControl.visible != visible)
		{
			visible = carControl.visible;
			anim.SetBool("Visible", visible);

			if (visible)
			{
				Cloaker.PlayOneShot(uncloak);
			}
			else
			{
				Cloaker.PlayOneShot(cloak);
			}
		}
	}
}
