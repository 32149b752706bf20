/*
 * Payload-free action: Write, Read and GetBytesSize return only what the base handles, so the
 * stream holds the base fields alone, and Dump prints Time via DateTime.FromOADate.
 */
using System;
using UnityEngine;
using System.IO;
public class VideoRecordedV0 : ActionV0
{
	public VideoRecordedV0()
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
        Debug.Log("VideoRecorded , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
