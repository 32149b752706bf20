/*
 * Records and replays a press or release of the launch button for one car. Write, Read and Copy
 * carry only CarId and Pressed. The car reference is looked up in session.cars on the first Start
 * and kept. Start runs with forward true when the action plays and false when it is undone, and it
 * picks hold or release so that undoing a press releases the car and undoing a release holds it.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class LaunchButtonAction : GameAction
{
    internal bool Pressed;
    internal int CarId;
    /// <summary>
    /// Cached lookup result that is neither written nor copied, so a copy resolves it again on its
    /// first Start.
    /// </summary>
    internal NetworkRigidbody car;

    public LaunchButtonAction()
    {
        // Each action class shown sets its own tag: 18 here, and 10, 19, 1 and 2 in the others.
        TypeId = 18;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // CarId then Pressed; Read takes them back in this same order.
        w.Write(CarId);
        w.Write(Pressed);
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
        Pressed = r.ReadBoolean();
    }

    public override GameAction Copy()
    {
        LaunchButtonAction launchButtonAction = new LaunchButtonAction();
        launchButtonAction.TimeStart = TimeStart;
        launchButtonAction.TimeEnd = TimeEnd;
        launchButtonAction.Pressed = Pressed;
        launchButtonAction.CarId = CarId;
        return launchButtonAction;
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

        // If no car has a matching sessionId, the action does nothing.
        if (car == null)
        {
            return;
        }

        if (car == session.rigidPlayer)
        {
            // Only the local player's car updates the session flag; when undoing, the stored
            // Pressed value is inverted.
            session.launchPressed = ((!forward) ? (!Pressed) : Pressed);
        }

        // hold runs when Pressed equals forward and release otherwise: pressed forward holds,
        // pressed backward releases, unpressed forward releases, unpressed backward holds.
        if (Pressed)
        {
            if (!forward)
            {
                release(session);
            }
            else
            {
                hold(session);
            }
        }
        else if (!forward)
        {
            hold(session);
        }
        else
        {
            release(session);
        }
    }

    private void hold(GameSession session)
    {
        if (car == session.rigidPlayer && session.launchButton != null)
        {
            session.launchButton.InUse();
        }

        Rigidbody component = car.GetComponent(typeof(Rigidbody)) as Rigidbody;
        // CarSettings is fetched once and stored on the car for later calls.
        if (car.carSettings == null)
        {
            car.carSettings = (car.GetComponent(typeof(CarSettings)) as CarSettings);
        }

        // A tractionAxle of 2 gets one constraint mask; any other value, or a missing CarSettings,
        // gets the other.
        if (car.carSettings != null && car.carSettings.tractionAxle == 2)
        {
            component.constraints = (RigidbodyConstraints)122;
        }
        else
        {
            component.constraints = (RigidbodyConstraints)90;
        }

        CarVisuals carVisuals = car.GetComponent(typeof(CarVisuals)) as CarVisuals;
        if (carVisuals != null)
        {
            carVisuals.smokeStartTime = 0f;
            if (car.carSettings != null && car.carSettings.tractionAxle == 2)
            {
                carVisuals.disableWheelVisuals = true;
            }
        }
    }

    private void release(GameSession session)
    {
        if (car == session.rigidPlayer && session.launchButton != null)
        {
            session.launchButton.NotInUse();
        }

        Rigidbody rigidbody = car.GetComponent(typeof(Rigidbody)) as Rigidbody;
        // Zero clears every freeze flag, which undoes whichever mask hold applied.
        rigidbody.constraints = (RigidbodyConstraints)0;
        CarVisuals carVisuals = car.GetComponent(typeof(CarVisuals)) as CarVisuals;
        if (carVisuals != null)
        {
            // hold set the smoke start time to 0 and may have disabled the wheel visuals for
            // tractionAxle 2, so both are restored here.
            carVisuals.smokeStartTime = 2f;
            carVisuals.disableWheelVisuals = false;
        }
    }
}
