/*
 * Payload-free action: Write and Read defer to the base, and Dump logs Time converted with
 * DateTime.FromOADate.
 */
using System;
using UnityEngine;
using System.IO;
public class SupplyUsedV0 : ActionV0
{
    public SupplyUsedV0() {}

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
        Debug.Log("Supply Used , Time = " + DateTime.FromOADate(Time) + " ");

    }


}
