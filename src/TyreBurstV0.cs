/*
 * Stores a ushort count after the base fields; GetBytesSize adds its two bytes to the base size,
 * and Dump is left to the base.
 */
using UnityEngine;
using System.IO;
public class TyreBurstV0 : ActionV0
{
    public ushort count;

    public TyreBurstV0()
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
        return base.GetBytesSize() + 2; //count
    }
}
