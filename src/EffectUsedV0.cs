/*
 * Carries no data beyond the base action, so its stream size is the base size; Dump logs Time as
 * an OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class EffectUsedV0 : ActionV0
{
    public EffectUsedV0() { }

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
        Debug.Log("EffectUsedV0 Used , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
