/*
 * Action with no fields of its own: its stream is just the base data, and Dump logs Time as an OLE
 * Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class Race3StartV0 : ActionV0
{
    public Race3StartV0()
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
        Debug.Log("Race 3 Start , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
