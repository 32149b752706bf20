/*
 * Registers each car that enters this area as a football player and, for the local client's own
 * car, aims the camera at the ball; when that car leaves, the default camera is restored. A car is
 * recognised by walking two parents up from the touching collider to an object with a
 * NetworkRigidbody. Start caches the session, which the camera methods read.
 */
using UnityEngine;

public class FootballAreaTrigger : MonoBehaviour
{
    GameSession session;

	// Use this for initialization
	void Start()
    {
        session = GameSession.instance;
	}
	
	// Update is called once per frame
	void Update()
    {
	}


    void OnTriggerEnter(Collider other)
    {

        if (other.collider.transform.parent == null)
            return;
        // The touching collider must sit two levels below the object carrying the
        // NetworkRigidbody; shallower hierarchies are ignored.
        var start = other.collider.transform.parent.parent;
        if (start == null)
            return;

        NetworkRigidbody n = start.GetComponent<NetworkRigidbody>();
        if (n == null)
            return;


        if (n.IsMine)
        {
            NetworkBall ball = GameObject.FindObjectOfType<NetworkBall>();
            if (ball != null)
            {
               BallCam(ball.transform);
            }
        }

        // A car that re-enters is logged and not added again, so each car appears in the list
        // once.
        if (FootballGameController.Instance.Players.Contains(n))
        {
            Debug.LogError("Car already playing");
            return;
        }

        FootballGameController.Instance.Players.Add(n);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.collider.transform.parent == null)
            return;
        var start = other.collider.transform.parent.parent;
        if (start == null)
            return;

        NetworkRigidbody n = start.GetComponent<NetworkRigidbody>();
        if (n == null)
            return;


        if (n.IsMine)
        {
            NormalCam();
        }
    }


    public void BallCam(Transform ball)
    {
        if (session.cameraControl == null)
            return;

        session.cameraControl.m_scrSmoothLookAtFromPos.SetTarget(ball);
        // Cameras 1 and 2 are kept as they are; any other index switches to 1.
        if (session.cameraControl.m_currCamera != 1 && session.cameraControl.m_currCamera != 2)
            session.cameraControl.SwitchTo(1);

    }

    public void NormalCam()
    {
        if (session.cameraControl == null)
            return;

        // The look target is cleared before switching, so the smooth look-at no longer follows the
        // ball.
        session.cameraControl.m_scrSmoothLookAtFromPos.SetTarget(null);
        session.cameraControl.SwitchToDefaultCam();
    }
}
