/*
 * Action with no payload of its own: Write and Read defer to the base, and Dump logs Time as an
 * OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class NosUsedV0 : ActionV0
{
    public NosUsedV0() {}

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);

    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }

    public override void Dump() {
        Debug.Log("Nos Used , Time = " + DateTime.FromOADate(Time) + " ");
    }


}
