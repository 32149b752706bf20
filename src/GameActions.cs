/*
 * Recorded game actions that serialize to a binary stream, copy themselves, and play back over a
 * time window. The three concrete actions remove a car, spend one effect charge, and open or close
 * a car's window. Write emits TypeId, then TimeStart and TimeEnd, then any subclass fields. Read
 * starts at the times, so the TypeId is not read here. Apply runs an action live as a coroutine,
 * while Seek calls Start, End and Update01 as session time moves either way, using startCalled and
 * endCalled so each fires once per crossing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

public class DestroyCarAction : GameAction
{
    /// <summary>
    /// Matched against sessionId of the entries in session.cars.
    /// </summary>
    internal int CarId = 0;

    public DestroyCarAction()
    {
        TypeId = 14;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        // Written after the base fields, in the same order Read takes them back.
        w.Write(CarId);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        s += "    CarId : " + CarId;
        return s + Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        CarId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        // The copy gets only the times and CarId, so its startCalled and endCalled flags begin
        // false.
        DestroyCarAction n = new DestroyCarAction();
        n.TimeStart = TimeStart;
        n.TimeEnd = TimeEnd;
        n.CarId = CarId;
        return n;
    }


    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        // Applies the action once, forward, and ends the coroutine in the same step.
        Start(session, true);

        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        // Find returns null when no car has this sessionId; the method then logs and changes
        // nothing.
        NetworkRigidbody rb = session.cars.Find(x => x.sessionId == CarId);

        if (rb == null)
        {
            Debug.LogError("unable to find car " + CarId);
            return;
        }



        // In a replay the car is hidden going forward and shown again going backward, so seeking
        // can undo it; outside a replay the object is destroyed and cannot be brought back.
        if (session.IsReplay)
        {
            rb.gameObject.SetActive(!forward);
        }
        else
        {
            GameObject.Destroy(rb.gameObject);
        }
    }
}
public class EffectButtonAction : GameAction
{
    /// <summary>
    /// Records whether this instance's forward Start took a charge, so a backward Start refunds
    /// only what this action consumed.
    /// </summary>
    bool spent = false;

    public EffectButtonAction()
    {
        TypeId = 13;
    }
    
    public override void Write(BinaryWriter w)
    {
        // This action has no own fields; its stream form is just TypeId and the two times.
        base.Write(w);
    }
    
    public override string WriteDebug()
    {
        string s = base.WriteDebug();
        return s + Environment.NewLine;
    }
    
    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
    }
    
    public override GameAction Copy()
    {
        EffectButtonAction n = new EffectButtonAction();
        n.TimeStart = TimeStart;
        n.TimeEnd = TimeEnd;
        return n;
    }
    

    /// <summary>
    /// After Start, each frame either drains readyTimeEffect while the effect is on, or refills it
    /// toward effectTankMax while charges remain. The loop stops on game over, a full tank, or no
    /// charges left; while effectIsOn stays true it keeps draining.
    /// </summary>
    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        float _fillFillSpeed = 1f;
        float _cooldownSpeed = 1f;

        bool _enough_to_spare = false;
        Start(session, true);

        bool _fillBarReset = false;

        while (!session.isGameOver && !_enough_to_spare)
        {
            if (session.effectIsOn)
            {
                if (session.readyTimeEffect > 0)
                {
                    session.readyTimeEffect -= Time.deltaTime * _fillFillSpeed;
                    session.effectsButton.InUse();
                }
                else
                    session.readyTimeEffect = 0;
            }
            else
            {
                // Recomputed every frame because consumedEffect can change between frames.
                int left = session.availableEffect - session.consumedEffect;
                if (left > 0)
                {
                    if (session.readyTimeEffect < session.effectTankMax)
                    {
                        session.effectsButton.NotInUse();
                        // With speed 1 and effectTankMax 5, refilling from 0 takes about five
                        // seconds of frames.
                        session.readyTimeEffect += Time.deltaTime * _cooldownSpeed;
                    }
                    else
                    {
                        session.readyTimeEffect = session.effectTankMax;
                        if (!session.effectButtonDisabled && !_fillBarReset)
                        {
                            session.effectsButton.MakeEnabled();
                            _fillBarReset = true;
                        }
                        _enough_to_spare = true;
                    }
                }
                else
                {
                    session.effectsButton.MakeDisabled();
                    _enough_to_spare = true;
                }
            }
            if (!session.effectButtonDisabled)
            {
                // Example: readyTimeEffect 2.5 and effectTankMax 5 give 50, shown as progress 50.
                float barFill = session.readyTimeEffect / session.effectTankMax * 100;
                session.ppGuiEffect.progress = Mathf.RoundToInt(barFill);
            }
            else
                session.ppGuiEffect.progress = 0;

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Going backwards gives back the charge this action spent and removes its effect. Going
    /// forwards spends one charge only while some remain; with none left it returns before the
    /// effect is shown.
    /// </summary>
    public override void Start(GameSession session, bool forward)
    {
        if (!forward)
        {
            if (spent)
            {
                spent = false;
                session.consumedEffect--;
                if (session.effectIns != null)
                    GameObject.Destroy(session.effectIns);
            }

            return;
        }

        // Example: availableEffect 3 and consumedEffect 2 leave 1; spending it makes
        // consumedEffect 3, left becomes 0, and the button is disabled.
        int left = session.availableEffect - session.consumedEffect;
        if (left > 0)
        {
            session.consumedEffect++;
            spent = true;
            GameData.EffectUsed();
            left = session.availableEffect - session.consumedEffect;
            if (left <= 0)
                session.disableEffectButton();
        }
        else
        {
            return;
        }

        if (!forward)
        {
            if (session.effectIns != null)
                GameObject.Destroy(session.effectIns);

            return;
        }


        left = session.availableEffect - session.consumedEffect;
        // Clamped so the label never shows a negative count.
        if (left < 0) left = 0;
        session.effectsButton.SetLabel("" + left);
        session.effectIsOn = true;
        session.SetMyEffect(session.effectToUse);
        session.ShowEffect(session.effectToUse);
        session.effectsButton.InUse();
    }
}
public class FreeWillyWindowAction : GameAction
{
    /// <summary>
    /// True means forward opens the window and backward closes it; false swaps the two.
    /// </summary>
    internal bool Open = false;
    internal int CarId = -1;
    /// <summary>
    /// Looked up from CarId on first Start and cached; it is neither serialized nor copied.
    /// </summary>
    internal NetworkRigidbody car = null;


    /// <summary>
    /// Found once among the car's children and reused on later calls.
    /// </summary>
    private FreeWillyWindow freewillyWindow = null;

    public FreeWillyWindowAction()
    {
        TypeId = 25;
    }

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        w.Write(Open);
        w.Write(CarId);
    }

    public override string WriteDebug()
    {
        string s = base.WriteDebug();

        // Shows only the base fields, not Open or CarId.
        return s + Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);
        Open = r.ReadBoolean();
        CarId = r.ReadInt32();
    }

    public override GameAction Copy()
    {
        FreeWillyWindowAction n = new FreeWillyWindowAction();
        n.TimeStart = TimeStart;
        n.TimeEnd = TimeEnd;
        n.Open = Open;
        n.CarId = CarId;
        return n;
    }

    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        Start(session, true);

        yield break;
    }

    public override void Start(GameSession session, bool forward)
    {
        if (car == null)
            car = session.cars.Find(x => x.sessionId == CarId);

        // With no matching car, Start does nothing.
        if (car == null)
            return;

        if (freewillyWindow == null)
        {
            freewillyWindow = car.GetComponentInChildren<FreeWillyWindow>();
            if (freewillyWindow == null)
                Debug.LogError("no freewilly script ???????");
        }

        if (freewillyWindow == null)
            return;

        if (Open)
        {
            if (forward)
                freewillyWindow.OpenWindow();
            else
                freewillyWindow.CloseWindow();
        }
        else
        {
            if (forward)
                freewillyWindow.CloseWindow();
            else
                freewillyWindow.OpenWindow();
        }
    }
}
public class GameAction
{
    internal ushort TypeId = 0;
    public float TimeStart;
    public float TimeEnd;
    public bool debug;
    internal int size = 0;
    /// <summary>
    /// Set when Seek crosses TimeStart or TimeEnd going forward and cleared when crossing back, so
    /// Start and End run once per direction.
    /// </summary>
    internal bool startCalled = false;
    internal bool endCalled = false;

    public GameAction()
    {
        TypeId = 0;
    }

    /// <summary>
    /// Subclasses override this; the base only logs that it is missing.
    /// </summary>
    public virtual IEnumerator Apply(GameSession session, bool invokedByUser = true)
    {
        Debug.LogError("Not implemented : " + this.GetType() + " , " + TypeId);
        yield break;
    }

    public virtual void Start(GameSession session, bool forward)
    {
    }

    public virtual void End(GameSession session, bool forward)
    {
    }

    public virtual void Update01(GameSession session, bool forward, float t)
    {
    }


    /// <summary>
    /// Forward example: TimeStart 2, TimeEnd 4, CurrentTime 3 calls Start once, then Update01 with
    /// 0.5. Backward runs End before Start, mirroring the forward order.
    /// </summary>
    public void Seek(GameSession session, bool forward)
    {
        try
        {
            float elapsed = TimeEnd - TimeStart;
            

            if (forward)
            {
                if (session.CurrentTime >= TimeStart && !startCalled)
                {
                    Start(session, forward);
                    startCalled = true;
                }
                if (session.CurrentTime >= TimeEnd && !endCalled)
                {
                    End(session, forward);
                    endCalled = true;
                }    
                // The strict upper bound also keeps a zero-length action, where elapsed is 0, from
                // reaching the division.
                if (session.CurrentTime >= TimeStart && session.CurrentTime < TimeEnd)
                {
                    float value = (session.CurrentTime - TimeStart) / elapsed;
                    Update01(session, forward, value);
                }
            }
            else
            {
                // Passes forward as false so the override can reverse what its forward call did.
                if (session.CurrentTime <= TimeEnd && endCalled)
                {
                    End(session, forward);
                    endCalled = false;
                }
                if (session.CurrentTime <= TimeStart && startCalled)
                {
                    Start(session, forward);
                    startCalled = false;
                }

                if (session.CurrentTime >= TimeStart && session.CurrentTime < TimeEnd)
                {
                    float value = (session.CurrentTime - TimeStart) / elapsed;
                    Update01(session, forward, value);
                }
            }


        }
        catch (Exception e)
        {
            // Exceptions from overrides are logged here and not rethrown.
            Debug.LogException(e);
        }
    }
    /// <summary>
    /// Counts TypeId and both times, with the times measured as doubles even though they are stored
    /// as floats.
    /// </summary>
    public virtual int GetMemSize()
    {
        int m = 0;
        m += GameSessionUtil.GetMemSize(TypeId);
        m += GameSessionUtil.GetMemSize((double)TimeStart);
        m += GameSessionUtil.GetMemSize((double)TimeEnd);
        return m;
    }

    public virtual void Dump()
    {
        Debug.Log("GameAction , Time == " + TimeStart);
    }

    public virtual void Write(BinaryWriter w)
    {
        // TypeId 0 is the base default, so a subclass that never set its own id is logged but
        // still written.
        if (TypeId == 0)
            Debug.LogError("you must override game action");

        w.Write(TypeId);
        w.Write(TimeStart);
        w.Write(TimeEnd);
    }

    public virtual string WriteDebug()
    {
        string s = String.Empty;
        s = this.GetType().ToString() + " TypeId == " + TypeId + " : ";
        s += "TimeStart == " + TimeStart + ", ";
        s += "TimeEnd == " + TimeEnd + ", ";
        return s;
    }

    public virtual void Read(BinaryReader r, float version)
    {
        // Reads only the times, in the order Write put them after TypeId.
        TimeStart = r.ReadSingle();
        TimeEnd = r.ReadSingle();
    }

    public virtual GameAction Copy()
    {
        // Logs and returns this same instance, so without an override the caller gets a shared
        // object rather than a new one.
        Debug.LogError("plaesse implement copy of " + this.GetType());
        return this;
    }
}
