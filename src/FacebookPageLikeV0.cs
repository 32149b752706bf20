/*
 * Action serialized purely through the base, with no fields of its own; Dump prints Time converted
 * from an OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class FacebookPageLikeV0 : ActionV0
{
    public FacebookPageLikeV0() {}

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }

    public override void Dump() {
        Debug.Log("Facebook Page Like , Time = " + DateTime.FromOADate(Time));
    }
}
