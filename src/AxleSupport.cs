/*
 * Switches the UI between rear-wheel and four-wheel drive. Each handler hides the other mode's
 * GameObjects, shows its own, and swaps the enabled children of the session's axle button: "icon"
 * for four-wheel, "icon_d" for rear-wheel. Awake caches GameSession.instance, which both handlers
 * use.
 */
using UnityEngine;

public class AxleSupport : MonoBehaviour {
	
	public GameObject[] ActivateOnRearWheel;
	public GameObject[] ActivateOnFourWheel;
	private GameSession session;

	// Use this for initialization
	void Awake () {
		
		session = GameSession.instance;
		
	}
	
	public void OnRearWheel()
	{
		Debug.Log("ActivateOnRearWheel");

        // Hiding runs before showing, so an object listed in both arrays ends up active.
        foreach (GameObject g in ActivateOnFourWheel)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in ActivateOnRearWheel)
        {
            g.SetActive(true);
        }
        utiles.enableChildrenByName(session.axleButton.transform, true, "icon_d");
        utiles.enableChildrenByName(session.axleButton.transform, false, "icon");
	}
	
	public void OnFourWheel()
	{
		Debug.Log("ActivateOnFourWheel");


        foreach (GameObject g in ActivateOnRearWheel)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in ActivateOnFourWheel)
        {
            g.SetActive(true);
        }
        utiles.enableChildrenByName(session.axleButton.transform, true, "icon");
        utiles.enableChildrenByName(session.axleButton.transform, false, "icon_d");


    }
}
