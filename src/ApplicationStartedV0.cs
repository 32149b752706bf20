/*
 * Records that the application started. It has no fields of its own, so writing, reading and
 * sizing all pass straight through to the ActionV0 base record, and Dump shows only the timestamp.
 */
using UnityEngine;
using System.IO;
using System;
public class ApplicationStartedV0 : ActionV0 
{
    public ApplicationStartedV0()
    {
    }
    public override void Write (System.IO.BinaryWriter writer)
    {
        base.Write (writer);
    }
    public override void Read (System.IO.BinaryReader reader)
    {
        base.Read (reader);
    }
    public override int GetBytesSize ()
    {
        int bytesize = base.GetBytesSize();
        return bytesize;
    }
    public override void Dump ()
    {
        Debug.Log ("ApplicationStartedV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
