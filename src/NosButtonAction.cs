/*
 * Runs one nitro boost. Start spends a charge and switches the player car into boost, Apply then
 * drives Update01 once per frame with a normalised time, and End enables or disables the button
 * according to the charges left. The gauge empties during a drain phase and refills during the
 * phase after it. The session's nosIsDone flag ends the Apply loop once Update01 sees t past 1.
 * Undoing runs the same methods with forward false, which swaps the car states that are sent.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class NosButtonAction : GameAction
{
    /// <summary>
    /// The player car's Turbo, looked up on the first Start; it stays null if the car has none.
    /// </summary>
    private Turbo turbo;

    public NosButtonAction()
    {
        TypeId = 10;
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
        NosButtonAction nosButtonAction = new NosButtonAction();
        nosButtonAction.TimeStart = TimeStart;
        nosButtonAction.TimeEnd = TimeEnd;
        return nosButtonAction;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        float minusSpeed = 2.5f;
        float plusSpeed = 2f;
        // With nosTankMax 100, the drain takes 40 session-time units and the refill 50, so t
        // reaches 1 after 90.
        float nosDuration = session.nosTankMax / minusSpeed;
        float refillDuration = session.nosTankMax / plusSpeed;
        Start(session, true);
        // Start clears nosIsDone when forward is true; only Update01 (once t passes 1) or End sets
        // it again.
        while (!session.nosIsDone)
        {
            float t = (session.CurrentTime - TimeStart) / (nosDuration + refillDuration);
            Update01(session, true, t);
            yield return null;
        }

        End(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        session.nosIsDone = !forward;
        session.nosIsUse = forward;
        session.nosButton.InUse();
        // The difference is recomputed after the increment, so the label shows the charges left
        // after this use, clamped at 0.
        int remainingNos = session.availableNos - session.consumedNos;
        // A charge is counted whichever direction Start runs.
        session.consumedNos++;
        GameData.NosUsed();
        remainingNos = session.availableNos - session.consumedNos;
        if (remainingNos < 0)
        {
            remainingNos = 0;
        }

        session.nosButton.SetLabel(remainingNos.ToString());
        session.PlayerCar.SendMessage("ChangeState", (!forward) ? CarPhysicsController.CarPhysicsState.FadeOutBoostSound : CarPhysicsController.CarPhysicsState.Boost);
        CarSound carSound = session.PlayerCar.GetComponent<CarSound>();
        if (carSound != null)
        {
            carSound.NosOn();
        }

        session.nosButton.InUse();
        session.boostCamera.Boost(0f);
        if (turbo == null)
        {
            turbo = session.PlayerCar.GetComponent<Turbo>();
        }
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        float minusSpeed = 2.5f;
        float plusSpeed = 2f;
        float gauge = 0f;
        float nosDuration = session.nosTankMax / minusSpeed;
        float refillDuration = session.nosTankMax / plusSpeed;
        // drainShare is 2 / 4.5, about 0.444, for any nonzero tank size, because nosTankMax
        // cancels out.
        float drainShare = nosDuration / (nosDuration + refillDuration);
        if (t <= drainShare)
        {
            // Example: t 0.222 gives a gauge of 0.5 while draining; t 0.722 in the refill branch
            // gives (0.722 - 0.444) / 0.556, which is also 0.5.
            gauge = 1f - t / drainShare;
        }
        else if (t <= 1f)
        {
            // Boost is switched off once the drain ends, guarded by nosIsUse, which Start set to
            // forward.
            if (session.nosIsUse)
            {
                session.nosButton.NotInUse();
                session.NosOff(forward);
            }

            gauge = (t - drainShare) / (1f - drainShare);
        }
        else
        {
            session.nosIsDone = true;
            gauge = 1f;
        }

        // Camera boost and turbo heat follow the inverse of the gauge, and the HUD receives the
        // gauge as a rounded 0 to 100 percent.
        session.boostCamera.Boost(1f - gauge);
        float gaugePercent = gauge * 100f;
        session.ppGuiNos.progress = Mathf.RoundToInt(gaugePercent);
        if (turbo != null)
        {
            turbo.SetHeat(1f - gauge);
        }
    }

    public override void End(GameSession session, bool forward)
    {
        int remainingNos = session.availableNos - session.consumedNos;
        // The button comes back only while charges remain.
        if (remainingNos > 0)
        {
            session.nosButton.MakeEnabled();
        }
        else
        {
            session.nosButton.MakeDisabled();
        }

        session.nosIsDone = true;
        session.boostCamera.Boost(0f);
        // The car states mirror those in Start: a forward End fades out the boost sound, and a
        // backward End restores Boost.
        session.PlayerCar.SendMessage("ChangeState", (!forward) ? CarPhysicsController.CarPhysicsState.Boost : CarPhysicsController.CarPhysicsState.FadeOutBoostSound);
    }
}
