/*
 * Action storing two strings, id and bundle, after the base fields, written and read in that
 * order.
 */
using System;
using UnityEngine;
using System.IO;
public class LikeUsedV0 : ActionV0
{
    /// <summary>
    /// Both strings start empty rather than null, since BinaryWriter.Write(string) throws on null.
    /// </summary>
    public string id = string.Empty;
    public string bundle = string.Empty;

    public LikeUsedV0() {}

    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(id);
        writer.Write(bundle);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        // id must be read before bundle to match the order of Write.
        id = reader.ReadString();
        bundle = reader.ReadString();
    }

    public override int GetBytesSize()
    {
        return base.GetBytesSize() + GetStringSize(id) + GetStringSize(bundle);
    }

    public override void Dump() {
        Debug.Log("Like Used , Time = " + DateTime.FromOADate(Time) + "  id == " + id + " bundle == " + bundle);
    }
}
