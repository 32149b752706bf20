/*
 * Types its text out on a UILabel one letter at a time, at CPS characters per second, and can loop
 * the typing after a pause. OnEnable schedules startText after timeToStart seconds. startText
 * shows the label and turns on the animation flag. From then on, Update advances timeSinceStart
 * and calls Set, which writes the visible prefix into the label. The label reference is cached
 * between these calls and cleared on disable, so the next enable looks it up again.
 */
using System;
using UnityEngine;

public class UILabelAnimated : MonoBehaviour
{
    private string text = string.Empty;
    public int CPS = 1;
    public LookAtTarget lookAt;
    
    /// <summary>
    /// Seconds since typing began. Set turns this value times CPS into a letter count, and setting
    /// Text resets it to zero.
    /// </summary>
    public float timeSinceStart = 0.0f;
    public float timeToRestart = 0.0f;
    public float timeToStart   = 0.0f;
    
    /// <summary>
    /// Cached label; it is null again after OnDisable or OnDestroy.
    /// </summary>
    private UILabel label = null;
    public string Text
    {
        get { return text;}
        set
        {
            if (text == value)
                return;
            
            text = value;
            
            timeSinceStart = 0.0f;
        }
    }
    
    private void Awake()
    {
        // With a start delay, the label is hidden here so nothing shows before startText enables
        // it.
        if (timeToStart > 0)
        {
            if (label == null)
                label = GetComponent<UILabel>();

            if (label != null)
                label.enabled = false;
        }
        timeSinceStart = 0.0f;
        if (label == null)
            Set();
    }
    /// <summary>
    /// Finds the label or adds one, then shows the first timeSinceStart*CPS letters. For example,
    /// at CPS 10 and 0.35 s, mathUtiles.ToInt gets 3.5 as the letter count. An empty text always
    /// reaches the else branch.
    /// </summary>
    private void Set()
    {
        label = gameObject.GetComponent<UILabel>();


        if (label == null)
        {
            timeSinceStart = 0.0f;
            label = gameObject.AddComponent<UILabel>();
        }
        
        if (label != null)
        {
            int letterCount = mathUtiles.ToInt(timeSinceStart * CPS);
            if (letterCount < text.Length)
                label.text = text.Remove(letterCount);
            else
            {
                // Full text has shown; restart once typing time plus timeToRestart has passed. For
                // a 20-letter text at CPS 10 that takes 2 s, so with timeToRestart 1,
                // timeSinceStart is reset after 3 s.
                if (timeToRestart > 0)
                {
                    float time = text.Length;
                    time /= CPS;
                    if (time + timeToRestart < timeSinceStart)
                        timeSinceStart = 0.0f;
                }
                label.text = text;
            }
        }
    }
    private void OnEnable()
    {
        if (lookAt!=null&&CameraRotate.instance!=null)
        {
            if (CameraRotate.instance.cameraObject == null)
            {
                CameraRotate.instance.cameraObject = CameraRotate.instance.GetComponentInChildren<Camera>().gameObject;
            }

            lookAt.target = CameraRotate.instance.cameraObject.transform;
        }
        // Lets the LocalizeContainer fill the label first, so the text typed out is the localized
        // one.
        SwitchLanguage(Translations.CurrentLanguage);
        Invoke("startText", timeToStart);
    }
    
    void startText()
    {
        timeSinceStart = 0.0f;
        if (label == null)
            Set();
        if(label)
            label.enabled = true;
        startAnimation = true; 
    }
    
    public void SwitchLanguage(LanguageCode code)
    {
        LocalizeContainer localizeCont = GetComponent<LocalizeContainer>();
        if (localizeCont != null)
        {
            if (label == null)
                label = GetComponent<UILabel>();
            localizeCont.SwitchLanguage(Translations.CurrentLanguage );
            // The label's localized text becomes the full string the animation types out.
            text = label.text;
        }
    }   
    
    void OnDisable()
    {
        // Stops a pending start, so a label disabled during its delay does not start later.
        CancelInvoke("startText");
        if (label == null)
            Set();
        if(label)
            label.enabled = false;
        label = null;
        
    }
    void OnDestroy()
    {
        label = null;
    }
    private bool startAnimation = false;
    public void Update()
    {
        if (!startAnimation)
            return;
        timeSinceStart += Time.deltaTime;
        Set();
    }
    /// <summary>
    /// Re-runs Set on every UILabelAnimated that FindObjectsOfType returns.
    /// </summary>
    public static void Refresh()
    {
        UILabelAnimated[] labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabelAnimated)) as UILabelAnimated[];
        foreach (UILabelAnimated L in labels)
            L.Set();
    }
}
