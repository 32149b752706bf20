/*
 * Marks the start of play. A forward Start begins the multiplayer game, or stops the fly-by in
 * other modes, then shows the game GUI and, in a replay, creates the replay GUI if none exists. A
 * backward Start resets every car in session.cars. The action writes nothing beyond the base
 * fields.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class SessionStartAction : GameAction
{
    public SessionStartAction()
    {
        TypeId = 2;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
    }

    public override string WriteDebug()
    {
        string result = base.WriteDebug();
        return result + Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
    }

    public override GameAction Copy()
    {
        SessionStartAction sessionStartAction = new SessionStartAction();
        sessionStartAction.TimeStart = TimeStart;
        sessionStartAction.TimeEnd = TimeEnd;
        return sessionStartAction;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            for (int i = 0; i < session.cars.Count; i++)
            {
                NetworkRigidbody networkRigidbody = session.cars[i];
                // Every car is reset here with true, whereas the backward path of
                // SessionInitializeAction resets only the player car, with false.
                networkRigidbody.Reset(true);
            }

            return;
        }

        if (session.gameLogicType == "multiplayer")
        {
            InitializeMultiplayerTimeTrialMode.instance.StartMultiGame();
        }
        else
        {
            PlayMakerProxy.Instance.StopFlyBy();
        }

        session.ShowGUI();
        if (session.IsReplay)
        {
            // Only one ReplayGUI is created; if one already exists, it is logged as an error
            // instead.
            if (ReplayGUI.instance == null)
            {
                GameSessionUtil.Create("ReplayGUI");
            }
            else
            {
                Debug.LogError("========================= there is already ReplayGUI ", ReplayGUI.instance);
            }
        }
    }
}
