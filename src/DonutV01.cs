/*
 * Adds no fields: Write and Read only call the base, and size and Dump are inherited.
 */
using UnityEngine;
using System.IO;
public class DonutV01 : ActionV0
{
    public DonutV01()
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
