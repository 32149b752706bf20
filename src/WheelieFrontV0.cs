/*
 * Action stored only through the base fields; Write and Read add nothing, and Dump prints Time via
 * DateTime.FromOADate.
 */
using System;
using UnityEngine;
using System.IO;
public class WheelieFrontV0 : ActionV0
{
    public WheelieFrontV0()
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
        Debug.Log("Wheelie Front , Time = " + DateTime.FromOADate(Time));
    }
}
