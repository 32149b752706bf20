/*
 * Action carrying one string, product, after the base fields.
 */
using System;
using UnityEngine;
using System.IO;
public class ShareV1 : ActionV0
{
    public string product;
    public ShareV1() { }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // Null is replaced in the field itself, so after Write the object holds an empty string
        // and a later Read yields empty, not null.
        if (product == null)
            product = string.Empty;
        writer.Write(product);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        product = reader.ReadString();
    }

    public override int GetBytesSize()
    {
        int s = base.GetBytesSize();
        s += GetStringSize(product);
        return s;
    }

    public override void Dump()
    {
        Debug.Log("Share , Time = " + DateTime.FromOADate(Time) + " product : " + product);
    }
}
