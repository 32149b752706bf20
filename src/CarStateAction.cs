/*
 * Records one car's state at a moment: its pose plus motor, steer, brake and handbrake inputs,
 * keyed by CarId. Snapshots of the same car are chained through Next and Prev. Apply finds the car
 * in session.cars by sessionId and caches it. Start then snaps the car to this pose and its
 * inputs. Apply then calls Update01 every frame while session time lies between this snapshot and
 * the next. Update01 interpolates pose and inputs and derives a velocity from each frame's
 * displacement.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using System;

public class CarStateAction : GameAction
{
    public CarStateAction()
    {
        TypeId = 4;
    }

    internal int CarId;
    internal Vector3 Position;
    internal Quaternion Rotation;
    internal float MotorInput;
    internal float SteerInput;
    internal float BrakeInput;
    internal float HandbrakeInput;


    /// <summary>
    /// Neighbouring snapshots of the same car; Next drives interpolation and a null Prev marks the
    /// first snapshot.
    /// </summary>
    internal CarStateAction Next;
    internal CarStateAction Prev;
    /// <summary>
    /// Resolved lazily from session.cars by CarId and then cached.
    /// </summary>
    internal NetworkRigidbody car;

    public override void Write(BinaryWriter w)
    {
        base.Write(w);

        w.Write(CarId);

        GameSessionUtil.Write(w, this.Position);

        int c2 = DataCompressor.Compress(Rotation);
        w.Write(c2);

        byte a = DataCompressor.Compress(MotorInput);
        // Steer uses the signed compressor, while the other three inputs use the unsigned one.
        byte b = DataCompressor.CompressS(SteerInput);
        byte c = DataCompressor.Compress(BrakeInput);
        byte d = DataCompressor.Compress(HandbrakeInput);

        // The four input bytes go out as one int, so GetMemSize counts 4 bytes for all inputs.
        int res = DataCompressor.MakeInt(a, b, c, d);
        w.Write(res);

    }

    public override string WriteDebug()
    {
        string res = base.WriteDebug();
        res = res + "    CarId : " + CarId + " ,";
        return res + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        CarId = r.ReadInt32();
        Position = GameSessionUtil.ReadVector(r);

        int c = r.ReadInt32();
        Rotation = DataCompressor.DecompressQuaternion(c);

        int d = r.ReadInt32();
        byte ma = 0;
        byte sb = 0;
        byte bc = 0;
        byte hd = 0;
        // Bytes come back in the order MakeInt packed them: motor, steer, brake, handbrake.
        DataCompressor.DecodeFromInt(d, out ma, out sb, out bc, out hd);

        MotorInput = DataCompressor.DecompressFloat(ma);
        SteerInput = DataCompressor.DecompressSFloat(sb);
        BrakeInput = DataCompressor.DecompressFloat(bc);
        HandbrakeInput = DataCompressor.DecompressFloat(hd);
    }

    public override GameAction Copy()
    {
        CarStateAction res = new CarStateAction();
        res.TimeStart = this.TimeStart;
        res.TimeEnd = this.TimeEnd;

        res.CarId = this.CarId;
        res.Position = this.Position;
        res.Rotation = this.Rotation;
        res.MotorInput = this.MotorInput;
        res.SteerInput = this.SteerInput;
        res.BrakeInput = this.BrakeInput;
        res.HandbrakeInput = this.HandbrakeInput;
        // Next and Prev are not copied, so a copy's Update01 returns at once until it has a Next.
        res.car = this.car;

        return res;
    }

    public override int GetMemSize()
    {
        int res = base.GetMemSize();
        res += GameSessionUtil.GetMemSize(CarId);
        res += GameSessionUtil.GetMemSize(Position);
        // These two 4-byte entries are the packed rotation int and the packed input int.
        res += 4;
        res += 4;

        return res;
    }

    float range;
    float rangeInv;
    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {
        var car = session.cars.Find(x => x.sessionId == CarId);
        this.car = car;
        
        if (car == null)
        {
            Debug.LogWarning("rigid is null for car " + CarId);
            yield break;
        }

        Start(session, true);
        if (this.Next != null)
        {
            range = Next.TimeStart - TimeStart;
            // A zero or negative span gives rangeInv 0, which keeps t at 0 and avoids dividing by
            // zero. Example: TimeStart 2.0, Next.TimeStart 2.5 and CurrentTime 2.2 give range 0.5,
            // rangeInv 2, t 0.4.
            rangeInv = range > 0 ? 1f / range : 0f;
            while (session.CurrentTime <= Next.TimeStart && session.CurrentTime >= TimeStart)
            {
                float t = (session.CurrentTime - TimeStart) * rangeInv;
                Update01(session, true, t);
                yield return null;
            }
        }

        // After interpolation, or when there is no Next, the coroutine waits for one physics step
        // before it finishes.
        yield return new WaitForFixedUpdate();

    }

    public override void Start(GameSession session, bool forward)
    {
        if (car == null)
        {
            this.car = session.cars.Find(x => x.sessionId == CarId);
        }

        if (car == null)
        {
            Debug.LogError("not able to find car " + CarId);
            return;
        }

        if (car.debug)
        {
            Debug.LogError("============================= start", car);
        }

        // Going backward past the first snapshot of a car resets the car, and no pose is applied.
        if (forward == false && Prev == null)
        {
            car.Reset(false);
            return;
        }

        // The last snapshot sets the rigidbody pose and zeroes both velocities, so the car stops
        // at its final recorded place.
        if (this.Next == null)
        {
            car.rigidbody.position = this.Position;
            car.rigidbody.rotation = this.Rotation;
            car.rigidbody.velocity = Vector3.zero;
            car.rigidbody.angularVelocity = Vector3.zero;
            return;
        }

        float deltaT = 1 / session.recordInterval;
        

        car.transform.position = this.Position;
        car.transform.rotation = this.Rotation;

        var deltaY = Quaternion.Inverse(Next.Rotation) * this.Rotation;

        var c = car.carControl;
        if (c != null)
        {
            c.motorInput = MotorInput;
            c.steerInput = SteerInput;
            c.brakeInput = BrakeInput;
            c.handbrakeInput = HandbrakeInput;
        }
    }

    public override void End(GameSession session, bool forward)
    {
        if (car)
        {
            car = session.cars.Find(x => x.sessionId == CarId);
        }
    }

    public override void Update01(GameSession session, bool forward, float t)
    {
        if (Next == null)
        {            
            return;
        }

        if (car == null)
        {
            return;
        }

        // Frame time is floored at 1 ms so the velocity division stays finite. Example: a move of
        // 0.1 units in a 0.02 s frame gives a velocity of 5 units per second.
        float deltaT = Mathf.Max(Time.deltaTime, 0.001f);

        Vector3 p = Vector3.Lerp(Position, Next.Position, t);       
        car.rigidbody.velocity = (p - car.transform.position) / deltaT;
        car.transform.position = p;


       
        Quaternion r = Quaternion.Slerp(Rotation, Next.Rotation, t);
        car.transform.rotation = r;

        if (car.carControl == null)
        {
            car.carControl = car.GetComponent<CarControl>();
        }

        var c = car.carControl;
        // Each input is blended linearly; for example, motor 0.2 going to 0.6 at t 0.5 gives 0.4.
        c.motorInput = MotorInput + (Next.MotorInput - MotorInput) * t;
        c.steerInput = SteerInput + (Next.SteerInput - SteerInput) * t;
        c.brakeInput = BrakeInput + (Next.BrakeInput - BrakeInput) * t;
        c.handbrakeInput = HandbrakeInput + (Next.HandbrakeInput - HandbrakeInput) * t;


    }

}
