/*
 * Action carried only by the base fields; Write and Read add nothing, and Dump prints Time as an
 * OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class RaceStartV0 : ActionV0
{
    public RaceStartV0()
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
        Debug.Log("Race Start , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
