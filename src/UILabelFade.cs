/*
 * Holds a label at white, then after fadeTime seconds tweens its color to fadeColor over fadeSpeed
 * seconds with ease-out.
 */
using UnityEngine;

public class UILabelFade : MonoBehaviour
{
    public Color fadeColor;
    public float fadeTime = 3f;
    public float fadeSpeed = 1f;
    
    /// <summary>
    /// Calling again removes any running tween, resets to white and restarts the delay.
    /// </summary>
    public void StartFade()
    {
        TweenColor tween = gameObject.GetComponent<TweenColor>();
        if (tween)
            DestroyImmediate(tween);
        
        gameObject.GetComponent<UILabel>().color = Color.white;
        CancelInvoke("_StartFade");
        Invoke("_StartFade", fadeTime);
    }
    
    private void _StartFade()
    {
        TweenColor tweener = TweenColor.Begin(gameObject, fadeSpeed, fadeColor);
        tweener.method = UITweener.Method.EaseOut;
    }
}
