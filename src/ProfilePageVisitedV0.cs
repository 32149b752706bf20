/*
 * Records a visit to the profile page. It has no fields of its own, so serialization and sizing
 * defer to ActionV0, and Dump prints only the timestamp.
 */
using UnityEngine;
using System.IO;
using System;
public class ProfilePageVisitedV0 : ActionV0
{
    public ProfilePageVisitedV0()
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
        Debug.Log ("ProfilePageVisitedV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
