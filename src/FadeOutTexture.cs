/*
 * Tweens target, or this object when target is null, toward fadeColor over fadeSpeed. The finish
 * callback then deactivates this object, not target.
 */
using UnityEngine;

public class FadeOutTexture : MonoBehaviour {
    public GameObject target;
    public Color fadeColor = Color.white;
    public float fadeSpeed = 1f;
    public void StartFading()
    {
        TweenColor tween = TweenColor.Begin(target == null ? this.gameObject : target, fadeSpeed, fadeColor);
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "OnFadeOutDone";
        tween.eventReceiver = gameObject;
    }
    public void OnFadeOutDone()
    {
        this.gameObject.SetActive(false);
    }
}
