/*
 * Records a falcon landing on the car hood. It has no fields of its own, so every serialization
 * and sizing call defers to the ActionV0 base record.
 */
using UnityEngine;
using System.IO;
using System;
public class FalconSitsOnCarHoodV0 : ActionV0
{
    public FalconSitsOnCarHoodV0()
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
        Debug.Log ("FalconSitsOnCarHoodV0 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
