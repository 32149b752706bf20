/*
 * Records that the user closed a session. It has no fields of its own, so serialization and sizing
 * defer to the ActionV0 base record.
 */
using System;
using System.IO;
using UnityEngine;


public class SessionClosedByUserV0 : ActionV0
{
    public SessionClosedByUserV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		return bytesize; 
    }
    public override void Dump()
    {
        Debug.Log("Session Closed By User , Time = " + DateTime.FromOADate(Time)  + " " );
    }
}
