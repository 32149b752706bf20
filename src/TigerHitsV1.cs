/*
 * Holds only base fields: Write, Read and GetBytesSize all return what the base gives, and Dump
 * prints Time converted from an OLE Automation date.
 */
using System;
using UnityEngine;
using System.IO;
public class TigerHitsV1 : ActionV0
{
	public TigerHitsV1()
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

    public override int GetBytesSize()
    {
        int s = base.GetBytesSize();

        return s;
    }

    public override void Dump()
    {
        Debug.Log("TigerHitsV1 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
