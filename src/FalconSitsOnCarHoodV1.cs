/*
 * Records a falcon landing on the car hood, with the same empty layout as FalconSitsOnCarHoodV0.
 * Serialization and sizing defer to ActionV0; only the class and the Dump label differ.
 */
using UnityEngine;
using System.IO;
using System;
public class FalconSitsOnCarHoodV1 : ActionV0
{
    public FalconSitsOnCarHoodV1()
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
        Debug.Log ("FalconSitsOnCarHoodV1 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
