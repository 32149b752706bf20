/*
 * Action stored only through the base fields; Write and Read add nothing, and Dump prints Time via
 * DateTime.FromOADate.
 */
using System;
using UnityEngine;
using System.IO;
public class Race2StartV0 : ActionV0
{
    public Race2StartV0()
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
        Debug.Log("Race 2 Start , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
