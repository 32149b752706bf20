/*
 * At start, if this object is the session's player car, copies its damping and Y/Z offsets into
 * the session's look-at camera, then logs an error either way.
 */
using UnityEngine;

public class CamSmoothLookAtFromPosOverride : MonoBehaviour
{
    GameSession session;
    
    public float Damping = 6;
    public float PositionZ = -8.5f;
    public float PositionY = 2;

	void Start () 
    {
        session = GameSession.instance;

        if (session.PlayerCar == gameObject)
        {
            session.camLookAt.damping = Damping;
            session.camLookAt.positionZ = PositionZ;
            session.camLookAt.positionY = PositionY;
        }

        Debug.LogError("================================= check this");
	}
}
