/*
 * Records a fire drift as a bare timestamped action. Write and Read only call the base, and sizing
 * is inherited from ActionV0.
 */
using System;
using System.IO;
using UnityEngine;


public class FireDriftV0 : ActionV0
{
    public FireDriftV0()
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
    public override void Dump()
    {
        Debug.Log("Fire Drift At , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
