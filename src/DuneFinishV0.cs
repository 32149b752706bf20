/*
 * Payload-free action: the stream holds only the base fields, so its size comes from the base, and
 * Dump prints Time as an OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class DuneFinishV0 : ActionV0
{
    public DuneFinishV0()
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
        Debug.Log("Dune Finish , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
