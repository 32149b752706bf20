/*
 * Stores one timed snapshot of the ball's position, rotation and wind flag, and replays it.
 * Serialization writes the position, then the rotation packed into one int, then the flag. Read
 * must take them back in that same order. During playback the snapshot puts the ball at its own
 * pose. If another snapshot is linked through Next, it then interpolates position and rotation
 * frame by frame until the session time passes that snapshot's start.
 */
using System.IO;
using UnityEngine;
using System.Collections;

public class BallStateAction : GameAction
{
    public BallStateAction()
    {
        TypeId = 5;
    }

    internal Vector3 Position;
    internal Quaternion Rotation;
    internal bool WindActive;

    /// <summary>
    /// The following snapshot in time, used as the interpolation target; End and Update01 read it
    /// without a null check.
    /// </summary>
    internal BallStateAction Next;

    public override void Write(BinaryWriter w)
    {
        base.Write(w);
        
        GameSessionUtil.Write(w, this.Position);

        // Rotation is packed into a single int, so GetMemSize counts it as 4 bytes.
        int c = DataCompressor.Compress(Rotation);
        w.Write(c);
        
        w.Write(WindActive);
    }

    public override string WriteDebug()
    {
        string res = base.WriteDebug();
        return res + System.Environment.NewLine;
    }

    public override void Read(BinaryReader r, float version)
    {
        base.Read(r, version);

        Position = GameSessionUtil.ReadVector(r);

        int c = r.ReadInt32();
        Rotation = DataCompressor.DecompressQuaternion(c);

        WindActive = r.ReadBoolean();
    }

    public override int GetMemSize()
    {
        int res = base.GetMemSize();
        res += GameSessionUtil.GetMemSize(Position);
        // The 4 bytes of the packed rotation int written by Write.
        res += 4;
        res += GameSessionUtil.GetMemSize(WindActive);

        return res;
    }

    public override GameAction Copy()
    {
        BallStateAction res = new BallStateAction();
        res.TimeStart = this.TimeStart;
        res.TimeEnd = this.TimeEnd;

        res.Position = this.Position;
        res.Rotation = this.Rotation;
        res.WindActive = this.WindActive;

        return res;
    }

    float range;
    float rangeInv;
    public override IEnumerator Apply(GameSession session, bool invokedByUser = false)
    {

        if (session.myBall == null)
        {
            Debug.LogError("No ball in session ");
            yield break;
        }

        var rigid = session.myBall.rigidbody;
        var ball = this;
        // Start snaps the ball to this snapshot first, so the loop below only refines the pose
        // between the two recorded poses.
        Start(session, true);
        if (Next != null)
        {

            // The loop ends once session time leaves the span from this snapshot's start to the
            // next one's start, which hands control back to the caller.
            while (session.CurrentTime >= ball.TimeStart && session.CurrentTime <= Next.TimeStart)
            {
                // rangeInv is the field, which Start sets to the inverse of the time to the next
                // snapshot.
                float t = (session.CurrentTime - TimeStart) * rangeInv;
                Update01(session, true, t);
                yield return null;
            }
        }
        else
        {
            // Without a following snapshot there is nothing to interpolate, so the ball is only
            // placed at the recorded position.
            session.myBall.transform.position = ball.Position;
        }
    }

    public override void Start(GameSession session, bool forward)
    {
        Vector3 v = Vector3.zero;
        float delta = 1;
        rangeInv = 1;
        if (Next != null)
        {
            delta = Next.TimeStart - TimeStart;
            rangeInv = 1 / delta;
            v = (Next.Position - Position) / delta;
        }
        // The label shows the average speed to the next snapshot, truncated to an int: 10 units
        // covered in 2 seconds gives 5, and with no Next the speed is 0.
        int vi = ((int)v.magnitude);
        session.myBall.ShowLabel(vi);
        session.myBall.transform.position = this.Position;
        session.myBall.transform.rotation = this.Rotation;


    }

    public override void End(GameSession session, bool forward)
    {
        session.myBall.transform.position = Next.Position;
        session.myBall.transform.rotation = Next.Rotation;
    }

    /// <summary>
    /// t runs from 0 at this snapshot to 1 at Next, and Lerp and Slerp blend position and rotation
    /// by that fraction.
    /// </summary>
    public override void Update01(GameSession session, bool forward, float t)
    {
        Vector3 p = Vector3.Lerp(Position, Next.Position, t);
        session.myBall.transform.position = p;

        Quaternion r = Quaternion.Slerp(Rotation, Next.Rotation, t);
        session.myBall.transform.rotation = r;

    }
}
