/*
 * Slides the garage panel in and out, switching direction on each ToggleAnimation call. It also
 * exposes a scene instance that is found on first access.
 */
using UnityEngine;

public class GaragePanelAnimation : MonoBehaviour {
    private static GaragePanelAnimation _instance;
    public string lastAnimationPlayed = "NO ANIMATION TO PLAY";
    public static GaragePanelAnimation instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GaragePanelAnimation>();
            }
            return _instance;
        }
    }
	

    /// <summary>
    /// Any value other than "GarageSlideIn", including the initial text, plays the slide-in, so the
    /// first call slides the panel in.
    /// </summary>
    public void ToggleAnimation() {
        if (lastAnimationPlayed == "GarageSlideIn") {
            animation.CrossFade("GarageSlideOut");
            lastAnimationPlayed = "GarageSlideOut";
        } else {
            animation.CrossFade("GarageSlideIn");
            lastAnimationPlayed = "GarageSlideIn";
        }
        
    }
    
}
