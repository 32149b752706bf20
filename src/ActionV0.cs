using UnityEngine;
using System.IO;

#region Helper classes

public class ActionV0
{
    public double Time;

    public virtual void Write(BinaryWriter writer)
    {
        writer.Write(Time);
    }

    public virtual void Read(BinaryReader reader)
    {
        Time = reader.ReadDouble();
    }

    public virtual int GetBytesSize()
    {
        // Size of the serialized record, 8 bytes for the double Time.
        return System.Runtime.InteropServices.Marshal.SizeOf(typeof(double));
    }

    public virtual void Dump()
    {
        // Time is read as an OLE Automation date.
        Debug.Log("Time = " + System.DateTime.FromOADate(Time));
    }
}
#endregion
