/*
 * Two tests. The first loads Arena1 in Free Mode and drives the player car for four seconds. It
 * then replays the snapshot and checks that each speed button moves the replay time by speed ×
 * elapsed time, with the car following. The second joins a Photon room under way as a non-master,
 * builds a football pitch and two-row team boards through RaceScene's extra callback, and checks
 * the boards, score card and goal marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Last parts of J38 (the replay panel's speed buttons) and J34 (the football team boards).
public class ReplaySpeedTests : RaceTest
{
    // Drives the player car along z at 10 units a second of session time.
    static void Drive(GameSession s, float seconds)
    {
        // When Time.deltaTime is zero, the step falls back to 0.02 so the loop still ends; four
        // seconds take at least 200 frames at that step.
        for (float t = 0; t < seconds; t += Time.deltaTime > 0 ? Time.deltaTime : 0.02f)
        {
            // The car is placed before each frame from the session's own clock, so the recording
            // holds z = 10 × time, the relation z() checks in the replay.
            s.PlayerCar.transform.position = new Vector3(0, 0, 10 * s.CurrentTime);
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden button here throws on the null
    /// result.
    /// </summary>
    static void Press(string button) => GameObject.Find(button).SendMessage("OnClick");

    [Fact]
    public void J38_ReplaySpeeds_PlayFasterSlowerBackwardsPauseAndResumeAsTheButtonsSay()
    {
        RaceScene scene = null;
        // The handler is added before LoadLevel so the scene objects exist when Arena1 loads;
        // otherwise scene stays null and Started fails.
        Application.SceneLoading += level => { if (level == "Arena1") scene = new RaceScene("Free Mode"); };
        Application.LoadLevel("Arena1");
        PlayerLoop.Frame();
        Started(scene);
        GameSession s = scene.Session;
        float t0 = s.CurrentTime;
        Drive(s, 4f);
        // The snapshot is taken after the drive, so it covers times up to about t0 + 4.
        GameSessionData recorded = s.Snapshot;

        GameManager.Instance.ShowFullReplay(recorded);
        // A new session is the sign that the replay has replaced the recorded one.
        Assert.True(RunUntil(() => scene.Session != s && scene.Session.PlayerCar != null && Find<ReplayGUI>() != null, 5), Errors);
        GameSession r = scene.Session;
        float z(float time) => 10 * time;               // where the recorded car was at that time
        Assert.True(RunUntil(() => r.CurrentTime >= t0 + 1f, 10), Errors);   // normal speed up to the drive

        // Each button: playback moves by its speed times the time that passes, and the car follows.
        void Plays(string button, float speed)
        {
            Press(button);
            float from = r.CurrentTime;
            PlayerLoop.Run(0.5f);
            // Each button runs half a second with a tolerance of 0.1. Forward3 (2) adds 1.0,
            // Forward1 (0.2) adds 0.1, and Backward3 (-2) takes away 1.0.
            Assert.Equal(from + speed / 2, r.CurrentTime, 0.1f);
            // For example, at replay time 3 the car must be within 0.5 of z 30.
            Assert.Equal(z(r.CurrentTime), r.PlayerCar.transform.position.z, 0.5f);
        }
        // Starting from at least t0 + 1, the steps go +1, +0.1, -1, -0.1, +1 and -1. The replay
        // time stays between about t0 + 1 and t0 + 2.1, inside the four recorded seconds.
        Plays("Forward3", 2f);
        Plays("Forward1", 0.2f);
        Plays("Backward3", -2f);
        Plays("Backward1", -0.2f);
        Plays("Forward2", 1f);
        Plays("Backward2", -1f);

        // pause holds the car and swaps in the play button; play goes on at the last chosen speed
        Transform panel = Find<ReplayGUI>().transform.Find("Panel");
        GameObject play = panel.Find("Play").gameObject, pause = panel.Find("Pause").gameObject;
        // While playing, only the pause button is shown.
        Assert.False(play.activeSelf);
        Plays("Pause", 0f);
        Assert.True(play.activeSelf);
        Assert.False(pause.activeSelf);
        // Play resumes at -1, the speed Backward2 last chose, so the time goes back half a second.
        Plays("Play", -1f);
        Assert.True(pause.activeSelf);
        Assert.False(play.activeSelf);
    }

    // A team board's rows, as its view holds them.
    static void Rows(UIAnchor board)
    {
        // An existing board component is reused; Wire fills only the references still unset with
        // child objects.
        RankBoard rank = board.GetComponent<RankBoard>() ?? board.gameObject.AddComponent<RankBoard>();
        RaceScene.Wire(rank);
        // This replaces the three rows the RaceScene constructor gave each board with two.
        rank.rankRows = Enumerable.Range(1, 2).Select(i =>
        {
            var row = new GameObject("Row" + i);
            row.transform.parent = board.transform;
            RankItem item = row.AddComponent<RankItem>();
            RaceScene.Wire(item);
            return item;
        }).ToArray();
    }

    [Fact]
    public void J34_TeamRank_BoardsAndScoreCardShowTheTeamsAndScoresOfTheRoom()
    {
        PlayerPrefs.SetString("car_body_model", "ShowCar");
        // joins a match under way: its master keeps the score in the room properties
        PhotonNetwork.ConnectUsingSettings("1");
        Assert.True(RunUntil(() => PhotonNetwork.connected));
        // The room properties carry the scores, red 2 and blue 3, that the board and score card
        // must show.
        Room pitch = PhotonCloud.AddRemoteRoom("pitch", 4, new ExitGames.Client.Photon.Hashtable { ["RedTeamScore"] = 2, ["BlueTeamScore"] = 3 }, 0);
        foreach (var (name, team) in new[] { ("Host", FootballTeam.Red), ("Ann", FootballTeam.Blue), ("Bob", FootballTeam.Blue) })
            PhotonCloud.AddRemotePlayer(name, new ExitGames.Client.Photon.Hashtable { ["FootballTeam"] = (int)team, ["levelIsLoaded"] = true }, pitch);
        PhotonNetwork.JoinRoom("pitch");
        Assert.True(RunUntil(() => PhotonNetwork.inRoom));
        PhotonNetwork.player.name = "Driver";
        new GameObject("NetworkLobby").AddComponent<NetworkLobby>();   // kept from the lobby the race came from
        UILabel red = null, blue = null;
        GameObject redMarker = null, blueMarker = null;
        FootballGameController football = null;
        // RaceScene invokes this callback before it activates its root objects, so the pitch and
        // the rows exist when the session wakes.
        var scene = new RaceScene("Free Mode", main =>
        {
            var pitch = new GameObject("FootballGameController");
            football = pitch.AddComponent<FootballGameController>();
            football.Players = new List<NetworkRigidbody>();
            football.CenterSpawn = new GameObject("CenterSpawn").transform;
            football.ScoreCard = new GameObject("ScoreCard");
            red = new GameObject("RedScore").AddComponent<UILabel>(); red.transform.parent = football.ScoreCard.transform;
            blue = new GameObject("BlueScore").AddComponent<UILabel>(); blue.transform.parent = football.ScoreCard.transform;
            foreach (var team in new[] { FootballTeam.Red, FootballTeam.Blue })
            {
                var g = new GameObject(team + "Goal");
                var goal = g.AddComponent<FootballGoal>();
                goal.Team = team; goal.goalEffect = new GameObject("GoalEffect");
                if (team == FootballTeam.Red) football.redGoal = goal; else football.blueGoal = goal;
            }
            var marker = new GameObject("GoalMarker");
            // The marker is built inactive and activated only after its red and blue children are
            // set.
            marker.SetActive(false);
            var m = marker.AddComponent<GoalMarker>();
            redMarker = m.redMarker = new GameObject("Red"); redMarker.transform.parent = marker.transform;
            blueMarker = m.blueMarker = new GameObject("Blue"); blueMarker.transform.parent = marker.transform;
            marker.SetActive(true);
            GameSession session = main.GetComponent<GameSession>();
            Rows(session.rankObject);
            Rows(session.rankObject2);
        });
        GameSession s = scene.Session;
        Started(scene);
        // The client is not master, so the scores come only from the room properties.
        Assert.False(PhotonNetwork.isMasterClient);
        PlayerLoop.Frame();

        RankBoard redBoard = s.rankObject.GetComponent<RankBoard>();
        Assert.True(s.rankObject.gameObject.activeSelf, Errors);
        Assert.Equal("Red Team", redBoard.clubTitle.text);
        Assert.Equal("2", redBoard.clubScore.text);
        Assert.Equal("Driver", redBoard.rankRows[0].nameLabel.text);
        // With two rows, the red board fills the first with the local player and hides the second.
        Assert.False(redBoard.rankRows[1].gameObject.activeSelf);
        Assert.False(s.rankObject2.gameObject.activeSelf);             // the blue players' cars are not in yet
        Assert.Equal("2", red.text);
        Assert.Equal("3", blue.text);
        Assert.True(redMarker.activeSelf);
        Assert.False(blueMarker.activeSelf);
        Assert.Same(football.blueGoal.transform, GoalMarker.instance.targetToLookAt);
    }
}
