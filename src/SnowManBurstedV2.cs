/*
 * Adds no fields: its stream holds only the base data, and GetBytesSize and Dump come from the
 * base.
 */
using UnityEngine;
using System.IO;
public class SnowManBurstedV2 : ActionV0
{
    public SnowManBurstedV2()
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
