/*
 * Action carrying a ushort count after the base fields; Write and Read both handle the base first,
 * so the two orders match.
 */
using System;
using UnityEngine;
using System.IO;

public class DonutV0 : ActionV0
{
    public ushort count;

    public DonutV0()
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
        Debug.Log("Donates  , Time = " + DateTime.FromOADate(Time) + " count = " + count);
    }
}
