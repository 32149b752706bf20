/*
 * Action holding a ushort count after the base fields; Read must take the values back in the order
 * Write puts them, base first, then count.
 */
using System;
using UnityEngine;
using System.IO;
public class BulbBurstV0 : ActionV0
{
    public ushort count;

    public BulbBurstV0()
    {

    }

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(count);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        count = reader.ReadUInt16();
    }

    public override int GetBytesSize()
    {
        // A ushort takes two bytes in the stream.
        return base.GetBytesSize() + 2; //count
    }

    public override void Dump()
    {
        Debug.Log("Bulbburst , Time = " + DateTime.FromOADate(Time) + " count = " + count);
    }
}
