/*
 * Records a visit to the credits. It has no fields of its own, so serialization and sizing defer
 * to the ActionV0 base record, and Dump prints only the timestamp.
 */
using UnityEngine;
using System.IO;
using System;
public class CreditVisitV0 : ActionV0
{
    public CreditVisitV0()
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
        Debug.Log ("CreditVisitV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
