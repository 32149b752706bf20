/*
 * Turns the mobile bloom, motion-blur and sun-shaft components on or off from the MobileSettings
 * flags. It does this once at Start, and again whenever ApplyNow is called through the static
 * Instance that Awake sets.
 */
using UnityEngine;

public class SettingsApply : MonoBehaviour {

    public static SettingsApply Instance;

    public MonoBehaviour AmplifyMotionPC;
    public MonoBehaviour bloomPC;
    public MonoBehaviour AmplifyMotionMobile;
    public MonoBehaviour bloomMobile;
    public MonoBehaviour sunShaftMobile;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {

        ApplyNow();
    }

    public void ApplyNow()
    {
        // Each slot is optional: Unity's object truth test skips a component that is unassigned or
        // destroyed, so ApplyNow can run before every slot is filled.
        if (bloomMobile)
        {
            bloomMobile.enabled = MobileSettings.isBloom;
        }

        if (AmplifyMotionMobile)
        {
            AmplifyMotionMobile.enabled = MobileSettings.isMotionBlur;
        }

        if (sunShaftMobile)
        {
            sunShaftMobile.enabled = MobileSettings.isSunShaft;
        }
    }
}
