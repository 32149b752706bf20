/*
 * Sequences idle animations and window hand-out gestures as coroutines hosted on Owner. The start
 * loop plays one TigerPlayAnimation at a time, waits for it, and chooses the next clip from the
 * current clip's name. Update reads Owner.Events and, on a window click, restarts with a hand-out
 * coroutine plus a fresh loop. Both coroutines share currentAnimation and coordinate through
 * pauseLoopAnim.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TigerInGameBehaviour : TigerTask {
    /// <summary>
    /// Pairs an animation name with an audio name; audio defaults to empty and becomes AudioName
    /// when the loop plays the entry.
    /// </summary>
    public class TigerAction
    {
        public string anim;
        public string audio = string.Empty;
    }
    /// <summary>
    /// Clip playing or last played; both coroutines replace it and read its AnimName to decide what
    /// follows, so it also records which side the animation faces.
    /// </summary>
    private TigerPlayAnimation currentAnimation = null;
    /// <summary>
    /// While true the loop waits frame by frame without choosing a clip; a hand-out coroutine holds
    /// it true for its whole run.
    /// </summary>
    private bool pauseLoopAnim = false;
    /// <summary>
    /// Runs the loop as a coroutine on Owner; caller is not used.
    /// </summary>
    public override void Start(TigerTask caller)
    {
        this.Owner.StartCoroutine(this.start());
    }

    IEnumerator start()
    {
        // Idle cycle in play order: two right idles, the turn to left, two left idles, the turn
        // back.
        TigerInGameBehaviour.TigerAction[] animationList = new TigerInGameBehaviour.TigerAction[]
        {
    
        new TigerInGameBehaviour.TigerAction(){anim="sit_idle1_Right"},
        new TigerInGameBehaviour.TigerAction(){anim="sit_idle3_Right"},
        new TigerInGameBehaviour.TigerAction(){anim="RightToLeft"},
        new TigerInGameBehaviour.TigerAction(){anim="sit_idle1_Left"},
        new TigerInGameBehaviour.TigerAction(){anim="sit_idle3_Left"},
        new TigerInGameBehaviour.TigerAction(){anim="LeftToRight"},
        };
        while (true)
        {
            while (this.pauseLoopAnim)
            {
                yield return null;
            }
            // Waits out the running clip, so a clip started by a hand-out finishes before the loop
            // picks a successor.
            if (currentAnimation != null)
            {
                yield return currentAnimation.WaitDone();
            }
            if (currentAnimation == null)
            {
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = "sit_idle1_Right", AudioName = string.Empty };
                currentAnimation.Start(this);
                yield return this.currentAnimation.WaitDone();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Right")
            {
                // Right window sequence: SitToIdle, Hand, IdleToSit, then back to sit_idle1_Right;
                // the left branches mirror it.
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "Car_sit_windowOut_Hand_Right", AudioName = string.Empty };
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else if (currentAnimation.AnimName == "Car_sit_windowOut_Hand_Right")
            {
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "sit_windowOut_IdleToSit_Right", AudioName = string.Empty };
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Right")
            {
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "sit_idle1_Right", AudioName = string.Empty };
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_SitToIdle_Left")
            {
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "Car_sit_windowOut_Hand_Left", AudioName = string.Empty};
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else if (currentAnimation.AnimName == "Car_sit_windowOut_Hand_Left")
            {
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "sit_windowOut_IdleToSit_Left", AudioName = string.Empty};
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else if (currentAnimation.AnimName == "sit_windowOut_IdleToSit_Left")
            {
                currentAnimation = new TigerPlayAnimation(){FadeTime=0.2f,AnimName = "sit_idle1_Left", AudioName = string.Empty};
                currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else
            {
                // Steps one entry past the current clip, wrapping at the end: LeftToRight is index
                // 5, 6 equals Length, so 0 gives sit_idle1_Right. A name missing from the list
                // gives a null match and IndexOf -1, so the step also lands on 0.
                TigerInGameBehaviour.TigerAction animAction = animationList.ToList().Find(item => item.anim == this.currentAnimation.AnimName);
                int index = Array.IndexOf(animationList, animAction);
                index++;
                if (index >= animationList.Length)
                {
                    index = 0;
                }
                TigerInGameBehaviour.TigerAction thisAnimation = animationList[index];
                currentAnimation = new TigerPlayAnimation() { FadeTime = 0.2f, AnimName = thisAnimation.anim, AudioName = thisAnimation.audio};
                currentAnimation.Start(this);
                yield return currentAnimation.WaitDone();
            }
        }

    }
    /// <summary>
    /// Pauses the loop and waits for the current clip. A name containing Right, LeftToRight
    /// included, turns with RightToLeft unless that just played, then starts
    /// sit_windowOut_SitToIdle_Left; a left clip outside a window sequence starts it directly. Any
    /// other clip plays no gesture.
    /// </summary>
    IEnumerator doHandOutLeft()
    {
        this.pauseLoopAnim = true;
        if (currentAnimation != null)
        {
            yield return this.currentAnimation.WaitDone ();
        }
        if (this.currentAnimation.AnimName.Contains("Right"))
        {
            if (this.currentAnimation.AnimName != "RightToLeft")
            {
                this.currentAnimation = new TigerPlayAnimation(){ AnimName = "RightToLeft"};
                this.currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else
            {
                // RightToLeft was already waited out above, so no second turn starts.
                yield return this.currentAnimation.WaitDone ();
            }
            this.currentAnimation = new TigerPlayAnimation (){ AnimName = "sit_windowOut_SitToIdle_Left"};
            this.currentAnimation.Start (this);
            yield return this.currentAnimation.WaitDone ();
        } 
        else if (this.currentAnimation.AnimName.Contains("Left") && !this.currentAnimation.AnimName.Contains("window"))
        {
            this.currentAnimation = new TigerPlayAnimation (){ AnimName = "sit_windowOut_SitToIdle_Left"};
            this.currentAnimation.Start (this);
            yield return this.currentAnimation.WaitDone ();
        }
        // The resumed loop continues the window sequence from SitToIdle_Left.
        this.pauseLoopAnim = false;
        yield break;

    }
    /// <summary>
    /// Mirror of doHandOutLeft, turning with LeftToRight and ending on
    /// sit_windowOut_SitToIdle_Right; a name containing Left also matches RightToLeft.
    /// </summary>
    IEnumerator doHandOutRight()
    {
        this.pauseLoopAnim = true;
        if (currentAnimation != null)
        {
            yield return this.currentAnimation.WaitDone ();
        }
        if (this.currentAnimation.AnimName.Contains("Left"))
        {
            if (this.currentAnimation.AnimName != "LeftToRight")
            {
                this.currentAnimation = new TigerPlayAnimation(){ AnimName = "LeftToRight"};
                this.currentAnimation.Start (this);
                yield return this.currentAnimation.WaitDone ();
            }
            else
            {
                yield return this.currentAnimation.WaitDone ();
            }
            this.currentAnimation = new TigerPlayAnimation (){ AnimName = "sit_windowOut_SitToIdle_Right"};
            this.currentAnimation.Start (this);
            yield return this.currentAnimation.WaitDone ();
        } 
        else if (this.currentAnimation.AnimName.Contains("Right") && !this.currentAnimation.AnimName.Contains("window"))
        {
            this.currentAnimation = new TigerPlayAnimation (){ AnimName = "sit_windowOut_SitToIdle_Right"};
            this.currentAnimation.Start (this);
            yield return this.currentAnimation.WaitDone ();
        }
        this.pauseLoopAnim = false;
        yield break;
    }
    public override void Update()
    {
        base.Update();
        // Only the head event is examined each frame; any other event at the front is dropped,
        // so clicks behind it are reached on later frames.
        if (this.Owner.Events.Count > 0)
        {
            // A click stops every coroutine on Owner, including the loop and any unfinished
            // hand-out, then starts the hand-out before a new loop. The hand-out sets
            // pauseLoopAnim before its first yield, so the new loop's first check already sees the
            // pause and picks no clip of its own.
            if (this.Owner.Events [0] == "left_window_clicked") 
            {
                this.Owner.Events.RemoveAt(0);
                this.Owner.StopAllCoroutines();
                this.Owner.StartCoroutine(this.doHandOutLeft());
                this.Owner.StartCoroutine(this.start());
            }
            else if (this.Owner.Events [0] == "right_window_clicked") 
            {
                this.Owner.Events.RemoveAt(0);
                this.Owner.StopAllCoroutines();
                this.Owner.StartCoroutine(this.doHandOutRight());
                this.Owner.StartCoroutine(this.start());
            }
            else
            {
                this.Owner.Events.RemoveAt(0);
            }
        }
        
    }
    public override void End()
    {

    }
}
