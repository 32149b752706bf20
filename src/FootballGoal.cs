/*
 * Reacts to the local ball entering this goal by parking and hiding the ball there, playing the
 * goal effect and the fan cheer, and later moving the ball back to the center spawn. When online,
 * it also shows a counter. Online, only the master client reports the goal onward through
 * InitializeMultiplayerTimeTrialMode. Offline, GotFootballGoalV2 runs directly. Later steps are
 * chained with Invoke, so disableGoalEffectAfter sets the timing of the effect, the cheering and
 * the ball reset.
 */
using UnityEngine;
using System.Collections;
using photonview;
using System.Collections.Generic;

public class FootballGoal : MonoBehaviour
{
    public FootballTeam Team;

    public GameObject goalEffect;

    public GameObject selfGoalEffect;

    public float disableGoalEffectAfter;
    public GameObject teamFans;
    private MeshAnimator[] meshAnimators;
    private GameSession session;
    /// <summary>
    /// Registry of every live goal. Each instance adds itself in Awake and removes itself in
    /// OnDestroy.
    /// </summary>
    public static List<FootballGoal> all = new List<FootballGoal>();

    /// <summary>
    /// Set whenever this goal handles the ball, and OnTriggerStay compares against it so a ball
    /// resting in the goal does not score every frame.
    /// </summary>
    private float lastGoalTime; // for the server, so we create a timeout for collisions if the
    // ball rests in the goal area

    void Awake()
    {
        all.Add(this);
    }

    // Use this for initialization
    void Start ()
	{
	    if (teamFans != null)
	    {
	        // Fans are optional. Without them meshAnimators stays null and both animation methods
	        // return early.
	        meshAnimators = teamFans.GetComponentsInChildren<MeshAnimator>();
        }
	    session = GameSession.instance;
    }

    void OnDestroy()
    {
        all.Remove(this);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        // Only the local client's ball counts, and any other collider entering the trigger is
        // ignored.
        if (NetworkBall.MyBall == null)
        {
            return;
        }
        if (other.transform != NetworkBall.MyBall.transform)
        {
            return;
        }
        if (PhotonNetwork.connected)
        {
            // Online, only the master client records the goal and hands it to the mode controller,
            // so the goal is reported once rather than by every client.
            if (PhotonNetwork.isMasterClient)
            {
                lastGoalTime = Time.timeSinceLevelLoad;
                InitializeMultiplayerTimeTrialMode.instance.GotFootballGoal(this);
            }
        }
        else
        {
            lastGoalTime = Time.timeSinceLevelLoad;
            // Offline there is no server clock, so serverTime 0 is passed and the scorer is taken
            // from the owner of the ball's last hitter.
            GotFootballGoalV2(NetworkBall.lastBallHitted.photonView.owner, false, 0);
        }
    }
    
    void OnTriggerStay(Collider collision)
    {
        // A ball still inside the trigger scores again only once 25 seconds have passed since
        // lastGoalTime. For example, a goal at 10 s lets the stay fire again from 35 s.
        if (Time.timeSinceLevelLoad - lastGoalTime < 25f) //can be greater than 5, because the server may need the full 
        // 3seconds to show the count down + 2sec delay for the
        // destruction animation
        {
            return;
        }
        OnTriggerEnter(collision);   
    }

    private void doNormalAnimation()
    {
        if (meshAnimators == null)
        {
            return;
        }
        foreach (MeshAnimator animator in meshAnimators)
        {
            animator.Play("SoccerCheer");
        }
    }

    private void doCheerAnimation()
    {
        if (meshAnimators == null)
        {
            return;
        }
        // Dropping a pending revert keeps an earlier goal's timer from ending this cheer early.
        // The fans return to SoccerCheer after disableGoalEffectAfter seconds.
        CancelInvoke("doNormalAnimation");
        foreach (MeshAnimator animator in meshAnimators)
        {
            animator.Play("SoccerCheerStanding");
        }
        Invoke("doNormalAnimation", disableGoalEffectAfter);
    }

    /// <summary>
    /// Gots the football goal. show the style is the green bonus gui (100 points)
    /// </summary>
    public void GotFootballGoal(PhotonPlayer byPlayer, bool showStyle = true)
    {
        var ball = NetworkBall.MyBall;
        // Parks the ball at the goal, hidden and frozen, until unfreez_ball restores it.
        ball.transform.position = transform.position;
        ball.renderer.enabled = false;
        ball.rigidbody.constraints = RigidbodyConstraints.FreezePosition; // ball should rest in the goal until destroyed

        for (int i = 0; i < NetworkBall.all.Count; i++)
        {
            ball = NetworkBall.all[i];
        }

        bool selfGoal = false;
        FootballTeam team = FootballTeam.None;
        if (byPlayer == null)
        {
            Debug.LogError("photon player is null");
        }
        else
        {
            if (byPlayer.customProperties.ContainsKey("FootballTeam"))
            {
                // The scorer's team is read from the player's custom properties as an int. Without
                // that key the team stays None.
                team = (FootballTeam)((int)byPlayer.customProperties["FootballTeam"]);
            }
        }
        selfGoal = team == Team;

        spawnEffect();
        doCheerAnimation();
        // Starts the reset chain, which calls center_ball after the effect delay and then
        // unfreez_ball one second later.
        Invoke("center_ball", disableGoalEffectAfter);

        session.ShowStyleGuiForGoal();
        NetworkBall.ClearHits();
    }

    public void GotFootballGoalV2(PhotonPlayer byPlayer, bool showStyle, int serverTime)
    {
        var ball = NetworkBall.MyBall;
        ball.transform.position = transform.position;
        ball.renderer.enabled = false;
        ball.rigidbody.constraints = RigidbodyConstraints.FreezePosition; // ball should rest in the goal until destroyed

        for (int i = 0; i < NetworkBall.all.Count; i++)
        {
            ball = NetworkBall.all[i];
        }

        bool selfGoal = false;
        FootballTeam team = FootballTeam.None;
        if (byPlayer == null)
        {
            Debug.LogError("photon player is null");
        }
        else
        {
            if (byPlayer.customProperties.ContainsKey("FootballTeam"))
            {
                team = (FootballTeam)((int)byPlayer.customProperties["FootballTeam"]);
            }
        }
        selfGoal = team == Team;

        spawnEffect();
        
        doCheerAnimation();

        // Time already elapsed since serverTime, converted from milliseconds to seconds, is
        // subtracted from the delay. With a 3 s delay and 1.2 s elapsed, the reset waits 1.8 s.
        // Once 3 s or more have passed, the clamp gives 0.01 s.
        var t = (uint)(PhotonNetwork.TimeInMilliSeconds - serverTime) * 0.001f;
        var cleanUpTime = Mathf.Clamp(disableGoalEffectAfter - t, 0.01f, disableGoalEffectAfter);
        Invoke("center_ball", cleanUpTime);

        session.ShowStyleGuiForGoal();
        NetworkBall.ClearHits();
    }

    void center_ball()
    {
        // Adds a one-second pause between the end of the goal delay and the ball reappearing.
        Invoke("unfreez_ball", 1f);
    }

    void unfreez_ball()
    {
        NetworkBall ball = NetworkBall.MyBall;
        if (ball == null)
        {
            Debug.LogError("ball is null");
            return;
        }
        ball.renderer.enabled = true;
        // Clears the freeze set on scoring and, below, zeroes both velocities so the ball restarts
        // at rest in the center.
        ball.rigidbody.constraints = 0; // ball should rest in the center 
        ball.transform.position = FootballGameController.Instance.CenterSpawn.position;

        ball.rigidbody.velocity = Vector3.zero;
        ball.rigidbody.angularVelocity = Vector3.zero;

        for (int i = 0; i < NetworkBall.all.Count; i++)
        {
            ball = NetworkBall.all[i];
            ball.transform.position = FootballGameController.Instance.CenterSpawn.position;
        }
        // Online, the car is repositioned and the Go counter is shown. Offline, play resumes
        // without either.
        if (PhotonNetwork.connected)
        {
            InitializeMultiplayerTimeTrialMode.instance.SetFootballCarPos(session.rigidPlayer);
            StartCoroutine(ShowGo());
        }
    }

    /// <summary>
    /// Each counter step returns early and hides the counters once an online game is over.
    /// Otherwise it shows its number for one second, stops this component's coroutines and starts
    /// the next step, ending in Hide321Go.
    /// </summary>
    private IEnumerator Show3()
    {
        if (PhotonNetwork.connected && session.isGameOver)
        {
            PlayMakerProxy.Instance.HideCounters();
            yield break;
        }
        PlayMakerProxy.Instance.ShowCounter3();
        yield return new WaitForSeconds(1f);
        StopAllCoroutines();
        yield return StartCoroutine(Show2());
    }

    private IEnumerator Show2()
    {
        if (PhotonNetwork.connected && session.isGameOver)
        {
            PlayMakerProxy.Instance.HideCounters();
            yield break;
        }
        PlayMakerProxy.Instance.ShowCounter2();
        yield return new WaitForSeconds(1f);
        StopAllCoroutines();
        yield return StartCoroutine(Show1());
    }

    private IEnumerator Show1()
    {
        if (PhotonNetwork.connected && session.isGameOver)
        {
            PlayMakerProxy.Instance.HideCounters();
            yield break;
        }
        PlayMakerProxy.Instance.ShowCounter1();
        yield return new WaitForSeconds(1f);
        StopAllCoroutines();
        yield return StartCoroutine(ShowGo());

    }
    private IEnumerator ShowGo()
    {
        if (PhotonNetwork.connected && session.isGameOver)
        {
            PlayMakerProxy.Instance.HideCounters();
            yield break;
        }
        PlayMakerProxy.Instance.ShowCounterGo();
        yield return new WaitForSeconds(1f);
        StopAllCoroutines();
        yield return StartCoroutine(Hide321Go());
    }

    private IEnumerator Hide321Go()
    {
        Debug.Log("Hide321Go");
        PlayMakerProxy.Instance.HideCounters();
        StopAllCoroutines();
        yield break;
    }

    private void spawnEffect()
    {
        if (goalEffect != null)
        {
            goalEffect.SetActive(true);
            // disableEffect switches the effect off again after the same delay used for the cheer.
            Invoke("disableEffect", disableGoalEffectAfter);
        }
    }

    private void spawnSelfGoalEffect()
    {
        if (selfGoalEffect != null)
        {
            selfGoalEffect.SetActive(true);
            Invoke("disableEffect", disableGoalEffectAfter);
        }
    }

    /// <summary>
    /// Turns off both effect objects together, whichever one was started.
    /// </summary>
    private void disableEffect()
    {
        goalEffect.SetActive(false);
        if (selfGoalEffect)
        {
            selfGoalEffect.SetActive(false);
        }
    }
}
