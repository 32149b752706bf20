/*
 * Adds no fields: Write and Read only call the base, and its size and Dump are inherited.
 */
using UnityEngine;
using System.IO;
public class SnowManBurstedV01 : ActionV0
{
    public SnowManBurstedV01()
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
