/*
 * Holds the shared match state as a singleton set in Awake. Other components can then reach it
 * through Instance. Start gathers every UILabel under ScoreCard, and UpdateScoreBoard writes the
 * scores into them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootballGameController : MonoBehaviour {

    [HideInInspector]
    public int redTeamScore;
    [HideInInspector]
    public int blueTeamScore;

    public List<NetworkRigidbody> Players;


    public Transform CenterSpawn;

    public static FootballGameController Instance;

    public GameObject GoalEffect;

    public FootballGoal redGoal;
    public FootballGoal blueGoal;

    public GameObject ScoreCard;
    private UILabel[] ScoreLabels;


    public void UpdateScoreBoard(int blueScore, int redScore)
    {
        // Nothing happens before Start has run or when no ScoreCard is set.
        if(ScoreLabels == null)
            return;

        foreach (var label in ScoreLabels)
        {
            // Names are matched case-insensitively. A name with "team" is left unchanged, "red" is
            // checked before "blue", and any other name gets "-".
            if(label.name.ToLower().Contains("team"))
                continue;
            if (label.name.ToLower().Contains("red"))
            {
                label.text = redScore.ToString();
            }
            else if (label.name.ToLower().Contains("blue"))
            {
                label.text = blueScore.ToString();
            }
            else
            {
                label.text = "-"; //something wrong
            }
        }
    }



    void Awake()
    {
        Instance = this;
    }

	void Start ()
	{
        if(ScoreCard != null)
            ScoreLabels = ScoreCard.GetComponentsInChildren<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
