/*
 * Action holding a car string and a nosReward flag after the base fields: the string goes first,
 * then the flag as one byte.
 */
using System;
using UnityEngine;
using System.IO;
public class VideoAdWatchedV1 : ActionV0
{
    public string car = string.Empty;
    public bool nosReward;

    public VideoAdWatchedV1()
    {
    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
        // A null or empty car is written as an empty string, so Read never yields null.
        if (string.IsNullOrEmpty(car))
        {
            writer.Write(string.Empty);
        }
        else
        {
            writer.Write(car);
        }
        writer.Write(nosReward ? (byte)1 : (byte)0);

    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
        car = reader.ReadString();
        // Only a byte of exactly 1 reads as true; any other value gives false.
        nosReward = (reader.ReadByte() == 1) ? true : false;

    }

    public override int GetBytesSize()
    {
        int s = base.GetBytesSize();
        s += GetStringSize(car);
        s += 1;
        return s;
    }

    public override void Dump()
    {
        Debug.Log("VideoAdWatched V1 , Time = " + DateTime.FromOADate(Time) + " ");
    }
}
