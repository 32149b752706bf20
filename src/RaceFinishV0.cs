/*
 * Payload-free action whose Write and Read call only the base; Dump shows Time converted with
 * DateTime.FromOADate.
 */
using System;
using UnityEngine;
using System.IO;
public class RaceFinishV0 : ActionV0
{
    public RaceFinishV0()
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

    public override void Dump()
    {
        Debug.Log("Race Finish , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
