/*
 * Serializes a car id and, on Start, finds the car in session.cars with that sessionId and caches
 * it. Nothing else in the session changes, whichever direction Start runs.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class PortalButtonAction : GameAction
{
    internal int CarId;
    /// <summary>
    /// Cached lookup that is neither written nor copied, so a copy resolves it again.
    /// </summary>
    internal NetworkRigidbody car;

    public PortalButtonAction()
    {
        TypeId = 19;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Only CarId follows the base fields, and Read takes it back from the same position.
        w.Write(CarId);
    }

    public override string WriteDebug()
    {
        string result = base.WriteDebug();
        return result + Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        PortalButtonAction portalButtonAction = new PortalButtonAction();
        portalButtonAction.TimeStart = TimeStart;
        portalButtonAction.TimeEnd = TimeEnd;
        portalButtonAction.CarId = CarId;
        return portalButtonAction;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);
        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (car == null)
        {
            car = session.cars.Find(delegate(NetworkRigidbody x)
            {
                return x.sessionId == CarId;
            });
        }

        if (car == null)
        {
            return;
        }
    }
}
