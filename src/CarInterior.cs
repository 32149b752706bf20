/*
 * Start hides the interior, which shows the low-detail parts. ShowInterior switches each high/low
 * pair in opposition, skipping any unset reference. ReTarget aims the direction cone at the
 * ChangeTarget target if there is one, else at the football (with moveSpeed 5), else at the
 * session's next cone or nothing.
 */
using UnityEngine;

public class CarInterior : MonoBehaviour {
	
	public GameObject Interior_hi;
	public GameObject Interior_lo;
	public GameObject steering_hi;
	public GameObject steering_lo;
	public GameObject incarSpeedometer;
	public LookAtTheTarget coneDir;
	
	GameSession session;
	
	// Use this for initialization
	void Start () {
		
		session = GameSession.instance;
		
		ShowInterior(false);
	}
	
	public void ReTarget()
	{
        if (ChangeTarget.instance != null && ChangeTarget.instance.Target != null)
        {
            coneDir.target = ChangeTarget.instance.Target.transform;
        }
        else if (FootballGameController.Instance != null)
        {
            coneDir.moveSpeed = 5;
            coneDir.target = NetworkBall.MyBall.transform;
        }
        else
            coneDir.target = session.nextCone == null ? null :  session.nextCone.transform;
	}
	
	public void ShowInterior(bool show)
	{
		if (Interior_hi)
			Interior_hi.SetActive(show);
		if (Interior_lo)
			Interior_lo.SetActive(!show);
		if (steering_hi)
			steering_hi.SetActive(show);
		if (steering_lo)
			steering_lo.SetActive(!show);
		if (incarSpeedometer)
			incarSpeedometer.SetActive(show);
	}
}
