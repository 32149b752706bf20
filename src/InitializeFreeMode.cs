/*
 * Calls GameSession.recordTyreHealth every recordTyreHealthInterval seconds of play, skipping
 * replays.
 */
using UnityEngine;
public class InitializeFreeMode : MonoBehaviour
{
    internal static InitializeFreeMode instance;
    GameSession session;
    RelayGUIInput rlInput;
    float recordTyreHealthElapsed;

    void Awake()
    {
        instance = this;
    }
	// Use this for initialization
	void Start ()
    {
        session = GameSession.instance;
	}

    // Update is called once per frame
    void Update ()
    {
        if(session.IsReplay) return;
        recordTyreHealthElapsed += Time.deltaTime;
        if (recordTyreHealthElapsed >= session.recordTyreHealthInterval)
        {
            session.recordTyreHealth();
            // Resetting to zero drops any overshoot: with a 1.0 interval and 0.4-second frames,
            // the third frame reaches 1.2 and the extra 0.2 is lost.
            recordTyreHealthElapsed = 0.0f;
        }



    }
}
