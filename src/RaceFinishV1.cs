/*
 * Saves recordCount position and velocity vectors after the base fields. Write sends the count as
 * a short, then every position, then every velocity, each vector as three floats x, y, z. Read
 * rebuilds the arrays in that same order, and GetBytesSize counts the same bytes.
 */
using System;
using UnityEngine;
using System.IO;
public class RaceFinishV1 : ActionV0
{
    public Vector3[] recordPos;
    public Vector3[] recordVel;
    public short recordCount;

    public RaceFinishV1()
    {

    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(recordCount);

        // The loop runs to recordCount rather than to the array length, so both arrays need at
        // least that many entries; a count of zero touches neither.
        for (int i = 0; i < recordCount; ++i)
        {
            writer.Write(recordPos[i].x);
            writer.Write(recordPos[i].y);
            writer.Write(recordPos[i].z);
        }

        for (int i = 0; i < recordCount; ++i)
        {
            writer.Write(recordVel[i].x);
            writer.Write(recordVel[i].y);
            writer.Write(recordVel[i].z);
        }
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);

        // The count comes first and sizes both new arrays, so Read discards any arrays the fields
        // held before.
        recordCount = reader.ReadInt16();
        recordPos = new Vector3[recordCount];
        recordVel = new Vector3[recordCount];

        for (int i = 0; i < recordCount; ++i)
        {
            recordPos[i].x = reader.ReadSingle();
            recordPos[i].y = reader.ReadSingle();
            recordPos[i].z = reader.ReadSingle();
        }

        for (int i = 0; i < recordCount; ++i)
        {
            recordVel[i].x = reader.ReadSingle();
            recordVel[i].y = reader.ReadSingle();
            recordVel[i].z = reader.ReadSingle();
        }
    }

    /// <summary>
    /// With recordCount 5: 2 + 120 = 122 bytes after the base.
    /// </summary>
    public override int GetBytesSize()
    {
        // The count, then 12 bytes for each position and each velocity.
        return base.GetBytesSize() + 2 + recordCount * 24;
    }

    public override void Dump()
    {
        Debug.Log("Race Finish , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
