using UnityEngine;

public class FadeOutTexture : MonoBehaviour {
    public GameObject target;
    public Color fadeColor = Color.white;
    public float fadeSpeed = 1f;
    public void StartFading()
    {
        // Falls back to this object when no target is set; each Begin call returns the same
        // tweener.
        TweenColor.Begin(target == null ? this.gameObject : target, fadeSpeed, fadeColor).method = UITweener.Method.EaseOut;
        TweenColor.Begin(target == null ? this.gameObject : target, fadeSpeed, fadeColor).callWhenFinished = "OnFadeOutDone";
        TweenColor.Begin(target == null ? this.gameObject : target, fadeSpeed, fadeColor).eventReceiver = gameObject;
    }
    public void OnFadeOutDone()
    {
        // Deactivates this object even when a separate target was faded.
        this.gameObject.SetActive(false);
    }
}
