/*
 * Shows a tutorial label on target until it has faded once, then records that in
 * EncryptedPlayerPrefs under prefKey so later enables keep it hidden. The fade starts after
 * fadeTime when Repeat is set, or at once on press when fadeOnPress is set. Either way, doFade
 * runs the tween only while showedBefore is 0, and the tween calls disableAnimatedText back on
 * this object when it ends.
 */
using UnityEngine;

public class FadeOutLabel : MonoBehaviour {
    public GameObject target;
    public string prefKey = "Tut";
    public Color fadeColor = Color.white;
    public float fadeTime = 10f;
    public float fadeSpeed = 1f;
    public bool Repeat = true;
    public bool fadeOnPress = true;
    int showedBefore = 0;
    void OnEnable()
    {
        showedBefore = EncryptedPlayerPrefs.GetInt(prefKey, 0);
        TweenColor tc = target.GetComponent<TweenColor>();
        // A TweenColor left on target means a fade was started earlier. It is removed at once, and
        // the label is shown again for this enable.
        if (!(tc == null))
        {
            utiles.SetCompnentEnable<UILabelAnimated>(target, true);
            DestroyImmediate(tc);
            showedBefore = 0;
        }
        if (showedBefore == 1)
        {
            if (target != null)
            {
                utiles.SetCompnentEnable<UILabelAnimated>(target,false);
                target.SetActive(false);
            }
            CancelInvoke("doFade");
            return;
        }
        else
        {
            if (target != null)
            {
                target.SetActive(true);
                utiles.SetCompnentEnable<UILabelAnimated>(target, true);
            }
            if (Repeat)
                Invoke("doFade", fadeTime);
            else
                CancelInvoke("doFade");
        }
    }
    void OnDisable()
    {
        // When the object is disabled after the fade has happened, this keeps the label hidden and
        // drops any scheduled fade.
        if (showedBefore == 1)
        {
            if (target != null)
            {
                utiles.SetCompnentEnable<UILabelAnimated>(target, false);
                target.SetActive(false);
            }
            CancelInvoke("doFade");
        }
    }
    void OnPress()
    {
        if (fadeOnPress)
            doFade();
    }
    void doFade()
    {
        if (showedBefore == 1)
            return;
        EncryptedPlayerPrefs.SetInt(prefKey, 1);
        showedBefore = 1;
        startFading();
    }
    void startFading()
    {
        // Begin is called once, since each call restarts the tweener; the returned one is then set up.
        TweenColor tween = TweenColor.Begin(target, fadeSpeed, fadeColor);
        tween.method = UITweener.Method.EaseOut;
        tween.callWhenFinished = "disableAnimatedText";
        tween.eventReceiver = gameObject;
    }
    public void disableAnimatedText()
    {
        utiles.SetCompnentEnable<UILabelAnimated>(target, false);
        Destroy(target.GetComponent<TweenColor>());
    }
}
