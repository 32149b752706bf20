/*
 * Payload-free action whose stream is the base data alone; Dump shows Time converted from an OLE
 * Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class WheelieSideV0 : ActionV0
{
    public WheelieSideV0()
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

    public override void Dump()
    {
        Debug.Log("Wheelie Side , Time = " + DateTime.FromOADate(Time));
    }
}
