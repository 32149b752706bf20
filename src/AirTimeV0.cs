/*
 * Action with one extra float, period, stored after the base fields; Write, Read and GetBytesSize
 * all keep that order and that size.
 */
using System;
using UnityEngine;
using System.IO;
public class AirTimeV0 : ActionV0
{
    public float period;

    public AirTimeV0()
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
        // Four bytes for period, the size of a float as BinaryWriter writes it.
        s += 4;
        return s;
    }

    public override void Dump()
    {
        Debug.Log("AirTime , Time = " + DateTime.FromOADate(Time) + " period = " + period);
    }
}
