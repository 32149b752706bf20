/*
 * Action with no fields of its own: Write and Read call only the base, and Dump logs Time as an
 * OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class YoutubeSubscribeV0 : ActionV0
{
    public YoutubeSubscribeV0(){}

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
        Debug.Log("Youtube Subscribe , Time = " + DateTime.FromOADate(Time));
    }
}
