/*
 * Action with one extra float, period, after the base fields; Write, Read and GetBytesSize must
 * all agree on that position and size.
 */
using System;
using UnityEngine;
using System.IO;
public class WheelieV0 : ActionV0
{
    public float period;

    public WheelieV0()
    {

    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(period);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        period = reader.ReadSingle();
    }

    public override int GetBytesSize()
    {
        int s = base.GetBytesSize();
        // Four bytes for period, the size of a float in BinaryWriter's format.
        s += 4;
        return s;
    }

    public override void Dump()
    {
        Debug.Log("Wheelie , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
