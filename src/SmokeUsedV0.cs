/*
 * Action with no data beyond the base: Write and Read defer to it, and Dump logs Time as an OLE
 * Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class SmokeUsedV0 : ActionV0
{
    public SmokeUsedV0() {}

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);

    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }
    public override void Dump()
    {
        Debug.Log("SmokeUsedV0 Used , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
