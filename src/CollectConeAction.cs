/*
 * Records that a car collected the session's current cone, and serializes only the car id. Apply
 * runs Start once in the forward direction. Going forward, the cone is captured onto the car. For
 * the local player car, the active effect is saved and switched off first. Going backward, the
 * saved effect is shown again, the car's cone count drops by one, and the player's count label is
 * refreshed.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollectConeAction : GameAction
{
    public CollectConeAction()
    {
        TypeId = 7;
    }

    internal int CarId;

    NetworkRigidbody car;

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(CarId);
    }

    public override string WriteDebug()
    {
        string res = base.WriteDebug();
        return res + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        CarId = r.ReadInt32();            
    }


    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        yield break;
    }

    public override GameAction Copy()
    {
        CollectConeAction res = new CollectConeAction();
        res.TimeStart = this.TimeStart;
        res.TimeEnd = this.TimeEnd;
        res.CarId = this.CarId;
        return res;
    }

    /// <summary>
    /// Holds the first effect seen when the player collected the cone, because it is set only while
    /// still empty; backward playback shows it again.
    /// </summary>
    string oldEffect;

    public override void Start(GameSession session, bool forward)
    {
        if (car == null)
        {
            this.car = session.cars.Find(x => x.sessionId == CarId);
        }

        if (car == null)
        {
            Debug.LogError("Unable to find car "+CarId);
            return;
        }

        if (session.nextCone == null)
        {
            Debug.LogError("Unable to find cone ");
            return;
        }

        // Backward playback returns right after undoing the count and effect, so the capture code
        // below runs only forward.
        if(forward == false)
        {

            if (string.IsNullOrEmpty(oldEffect) == false)
            {
                session.ShowEffect(oldEffect);
            }

            car.ConeCollected--;
            if (car == session.rigidPlayer)
            {
                session.countLabel.text = " : " + car.ConeCollected.ToString();
            }
            return;
        }

        var idscript = session.nextCone.GetComponent<pickableObject>();

        if (session.rigidPlayer == car)
        {
           

            if (string.IsNullOrEmpty(oldEffect) && string.IsNullOrEmpty(session.effectToShow) == false)
            {
                oldEffect = session.effectToShow;
            }

            session.EffectOff();

            bool objectFlying = true;
            // The cone is captured as flying unless it has a shatter effect that is not yet
            // destroyed.
            if (idscript.shatterEffect != null && idscript.shatterEffect.destroyed == false)
            {
                objectFlying = false;
            }

            ItemsDesc.captureObject(idscript, car.gameObject, objectFlying);
            pickableObject.lastScreenSpace = null;
        }
        else
        {
            ItemsDesc.captureObject(idscript, car.gameObject, false);
            pickableObject.lastScreenSpace = null;
        }
    }

}
