/*
 * Shows a random captcha string through GuiManager and checks the text the player sends back. Show
 * stores the callback in a static field and builds a new string from the first CaptchaLength hex
 * digits of a fresh GUID. OnOK compares the entered text and calls the callback with true on a
 * match; otherwise it shows the same string again after one second. Nothing here calls the
 * callback with false.
 */
using System;
using UnityEngine;
using LitJson;


public class Captcha : MonoBehaviour
{
    public static Captcha Instance;

    private GuiManager gui;

    public int CaptchaLength = 5;

    private string captchaString = string.Empty;

    public delegate void CaptchaCallBack(bool success);
    public static CaptchaCallBack _CaptchaCallBackDelegate;
    public static void SetCallBack(CaptchaCallBack callback)
    {
        _CaptchaCallBackDelegate = callback;
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Show(CaptchaCallBack callback)
    {
        SetCallBack(callback);
        // Format N yields 32 hex digits, so a CaptchaLength above 32 makes Substring throw.
        captchaString = Guid.NewGuid().ToString("N").Substring(0, CaptchaLength);

        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }

        GuiManager.ShowCaptchaMessage(gameObject, captchaString);
    }

    void InvalidCaptcha()
    {
        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }

        GuiManager.ShowCaptchaMessage(gameObject, captchaString);
    }

    void OnOK(string captcha)
    {
        // The comparison is ordinal and case-sensitive.
        if (string.Equals(captchaString, captcha))
        {
            Debug.Log("Captcha Successfull");
            if (_CaptchaCallBackDelegate != null)
            {
                _CaptchaCallBackDelegate(true);
            }
        }
        else
        {
            Debug.Log("Captcha Invalid");
            Invoke("InvalidCaptcha", 1f);
        }
    }

    void OnCancel(string captcha)
    {

    }
}
