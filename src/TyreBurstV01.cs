/*
 * Adds no fields: Write and Read call only the base, and size and Dump are inherited.
 */
using UnityEngine;
using System.IO;
public class TyreBurstV01 : ActionV0
{
    public TyreBurstV01()
    {
    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);

    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }
}
