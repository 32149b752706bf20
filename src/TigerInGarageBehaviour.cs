/*
 * Drives a seated tiger with an idle loop coroutine, while Update takes events from the head of
 * Owner.Events and starts a hand-out or roar sequence. A sequence sets pauseLoopAnim so the loop
 * only yields frames until the sequence clears it. Both coroutines share currentAnimation, which
 * the loop reads to choose the next clip. The animations array holds the idle clips of the side
 * the tiger faces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class TigerInGarageBehaviour : TigerTask
{
	/// <summary>
	/// An empty audio plays no sound, since TigerPlayAnimation skips a null or empty AudioName.
	/// </summary>
	public class TigerAction
	{
		public string anim;
		public string audio = String.Empty;
	}

	private TigerPlayAnimation currentAnimation;
	private bool pauseLoopAnim = false;

	private TigerAction[] animations;

	private bool tigerHit;

	public override void Start(TigerTask caller)
	{
		animations = new[]
			{
				new TigerAction {anim = "sit_idle1_Right", audio = String.Empty},
				new TigerAction {anim = "sit_idle3_Right", audio = String.Empty},
				new TigerAction {anim = "sit_idle5_Right", audio = String.Empty}
			};

		Owner.StartCoroutine(doLoopIdle());
	}

	private IEnumerator doLoopIdle()
	{
		while (true)
		{
			if (!pauseLoopAnim)
			{
				if (currentAnimation != null && !currentAnimation.Done)
				{
					yield return currentAnimation.WaitDone();
				}

				if (currentAnimation == null)
				{
					currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName = "sit_idle1_Right", AudioName = String.Empty};
					currentAnimation.Start(this);
					yield return currentAnimation.WaitDone();
				}
				else
				{
					// The window-out clips form a fixed chain per side: SitToIdle, then Hand with
					// the TigerAttack sound, then IdleToSit, then that side's sit_idle1. A
					// sequence only has to start the chain, and the loop finishes it once the
					// pause is cleared.
					if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Right_HS")
					{
						currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "Car_sit_windowOut_Hand_Right_HS", AudioName = "TigerAttack" };
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else if(currentAnimation.AnimName == "Car_sit_windowOut_Hand_Right_HS")
					{
						currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Right_HS", AudioName = String.Empty };
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Right_HS")
					{
						currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName = "sit_idle1_Right", AudioName = String.Empty};
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Left_HS")
					{
						currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "Car_sit_windowOut_Hand_Left_HS", AudioName = "TigerAttack" };
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else if(currentAnimation.AnimName == "Car_sit_windowOut_Hand_Left_HS")
					{
						currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_windowOut_IdleToSit_Left_HS", AudioName = String.Empty };
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Left_HS")
					{
						currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName = "sit_idle1_Left", AudioName = String.Empty};
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
					else
					{
						// Any other clip advances through the animations array. Example:
						// sit_idle3_Right is index 1, so sit_idle5_Right plays next;
						// sit_idle5_Right is index 2, and 3 wraps to 0. A name not in the array,
						// such as a clip of the other side, gives IndexOf -1, so the cycle
						// restarts at index 0.
						var action = animations.ToList().Find(item =>
							                                    item.anim == currentAnimation.AnimName);
						int i = Array.IndexOf(animations, action);
						++i;
						if (i >= animations.Length)
						{
							i = 0;
						}
						var nextAnim = animations[i];
						currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName = nextAnim.anim, AudioName = nextAnim.audio};
						currentAnimation.Start(this);
						yield return currentAnimation.WaitDone();
					}
				}
			}
			else
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Reads currentAnimation.AnimName, so it needs the loop to have already set currentAnimation.
	/// </summary>
	private IEnumerator doHandOutLeft()
	{
		pauseLoopAnim = true;
		// Any Right clip, RightToLeft included, first needs the turn; a RightToLeft already
		// playing is only awaited, not restarted.
		if (currentAnimation.AnimName.Contains("Right"))
		{
			if (currentAnimation.AnimName != "RightToLeft")
			{
				currentAnimation = new TigerPlayAnimation() {AnimName = "RightToLeft"};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
			else
			{
				yield return currentAnimation.WaitDone();
			}

			currentAnimation = new TigerPlayAnimation()
			{
				AnimName = "sit_windowOut_SitToIdle_Left_HS"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		}
		else
		{
			// When the tiger already faces left, only a plain idle starts the chain; a clip
			// already in a window chain is left for the loop to continue.
			if (currentAnimation.AnimName.Contains("Left") && !currentAnimation.AnimName.Contains("window"))
			{
				currentAnimation = new TigerPlayAnimation()
				{
					AnimName = "sit_windowOut_SitToIdle_Left_HS"
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
		}

		pauseLoopAnim = false;
	}
	private IEnumerator doHandOutRight()
	{
		pauseLoopAnim = true;
		if (currentAnimation.AnimName.Contains("Left"))
		{
			if (currentAnimation.AnimName != "LeftToRight")
			{
				currentAnimation = new TigerPlayAnimation() {AnimName = "LeftToRight"};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
			else
			{
				yield return currentAnimation.WaitDone();
			}

			currentAnimation = new TigerPlayAnimation()
			{
				AnimName = "sit_windowOut_SitToIdle_Right_HS"
			};
			currentAnimation.Start(this);
			yield return currentAnimation.WaitDone();
		}
		else
		{
			if (currentAnimation.AnimName.Contains("Right") && !currentAnimation.AnimName.Contains("window"))
			{
				currentAnimation = new TigerPlayAnimation()
				{
					AnimName = "sit_windowOut_SitToIdle_Right_HS"
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
		}

		pauseLoopAnim = false;
	}

	/// <summary>
	/// Roars on the side the tiger faces: SitToIdle, then the Roar clip with TigerAttack2, then
	/// IdleToSit, after which the loop returns to that side's sit_idle1. A LeftToRight turn in
	/// progress is only awaited and gets no roar.
	/// </summary>
	private IEnumerator doRoar()
	{
		pauseLoopAnim = true;
		if (currentAnimation.AnimName.Contains("Left"))
		{
			if (currentAnimation.AnimName != "LeftToRight")
			{
				currentAnimation = new TigerPlayAnimation()
				{
					AnimName = "sit_windowOut_SitToIdle_Left_HS"
				};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();

				currentAnimation = new TigerPlayAnimation() {AnimName="sit_windowOut_Roar_Left_HS", AudioName = "TigerAttack2"};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();

				currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName="sit_windowOut_IdleToSit_Left_HS", AudioName = String.Empty};
				currentAnimation.Start(this);
				yield return currentAnimation.WaitDone();
			}
			else
			{
				yield return currentAnimation.WaitDone();
			}
		}
		else
		{
			if (currentAnimation.AnimName.Contains("Right"))
			{
				if (currentAnimation.AnimName != "LeftToRight")
				{
					currentAnimation = new TigerPlayAnimation()
					{
						AnimName = "sit_windowOut_SitToIdle_Right_HS"
					};
					currentAnimation.Start(this);
					yield return currentAnimation.WaitDone();

					currentAnimation = new TigerPlayAnimation() {AnimName="sit_windowOut_Roar_Right_HS", AudioName = "TigerAttack2"};
					currentAnimation.Start(this);
					yield return currentAnimation.WaitDone();

					currentAnimation = new TigerPlayAnimation() {FadeTime = 0.2f, AnimName="sit_windowOut_IdleToSit_Right_HS", AudioName = String.Empty};
					currentAnimation.Start(this);
					yield return currentAnimation.WaitDone();
				}
				else
				{
					yield return currentAnimation.WaitDone();
				}
			}
		}

		pauseLoopAnim = false;
	}

	public override void Update()
	{
		// base.Update drives the TigerPlayAnimation subtasks started here, and that is what marks
		// each clip Done and lets WaitDone return.
		base.Update();

		if (Owner.Events.Count > 0)
		{
			if (Owner.Events[0] == "left_window_clicked")
			{
				// A left click that arrives while a sequence runs is removed and ignored.
				Owner.Events.RemoveAt(0);

				if (!pauseLoopAnim)
				{
					// The idle set switches side before the sequence starts, so the resumed loop
					// cycles the Left clips.
					animations = new[]
					{
						new TigerAction {anim = "sit_idle1_Left", audio = String.Empty},
						new TigerAction {anim = "sit_idle3_Left", audio = String.Empty},
						new TigerAction {anim = "sit_idle5_Left", audio = String.Empty}
					};

					// Stopping every coroutine on Owner ends the old loop, any running sequence
					// and pending WaitDone waits; the current clip itself keeps playing.
					Owner.StopAllCoroutines();
					// The sequence starts first, so pauseLoopAnim is already true when the new
					// loop makes its first check.
					Owner.StartCoroutine(doHandOutLeft());
					Owner.StartCoroutine(doLoopIdle());
				}
			}
			else if (Owner.Events[0] == "right_window_clicked")
			{
				if (!pauseLoopAnim)
				{
					animations = new[]
					{
						new TigerAction {anim = "sit_idle1_Right", audio = String.Empty},
						new TigerAction {anim = "sit_idle3_Right", audio = String.Empty},
						new TigerAction {anim = "sit_idle5_Right", audio = String.Empty}
					};

					// Removal happens only when not paused, so during a sequence this event stays
					// at the head and is checked again each frame.
					Owner.Events.RemoveAt(0);

					Owner.StopAllCoroutines();
					Owner.StartCoroutine(doHandOutRight());
					Owner.StartCoroutine(doLoopIdle());
				}
			}
			else if (Owner.Events[0] == "cone_collected")
			{
				// A collected cone is handled even mid-sequence: the restart cuts the running
				// sequence, and doRoar sets and later clears the pause itself. The idle set keeps
				// its current side.
				Owner.Events.RemoveAt(0);
				Owner.StopAllCoroutines();
				Owner.StartCoroutine(doRoar());
				Owner.StartCoroutine(doLoopIdle());
			}
			else
			{
				// An event no branch handles (a head click) is dropped, so it does not block the
				// events behind it.
				Owner.Events.RemoveAt(0);
			}
		}
	}

	public override void End()
	{
	}
}
