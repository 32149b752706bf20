/*
 * Writes and reads a single double timestamp with BinaryWriter/BinaryReader, reports its
 * serialized size, and logs it as an OLE Automation date. All four members are virtual, so
 * subclasses can extend each of them.
 */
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
        // Marshal.SizeOf(double) is 8, the same number of bytes that BinaryWriter.Write(double)
        // writes.
        return System.Runtime.InteropServices.Marshal.SizeOf(typeof(double));
    }

    /// <summary>
    /// Bytes that BinaryWriter.Write(string) takes: a 7-bit encoded length, then the UTF-8 bytes.
    /// </summary>
    protected static int GetStringSize(string value)
    {
        int n = System.Text.Encoding.UTF8.GetByteCount(value ?? string.Empty);
        int prefix = 1;
        // Each further 7 bits of length adds a prefix byte: 100 bytes gives 1 + 100, and 200 bytes
        // gives 2 + 200, since 200 >= 0x80 and 200 >> 7 = 1. A null value counts as 0 bytes plus 1
        // prefix byte.
        for (uint v = (uint)n; v >= 0x80; v >>= 7) prefix++;
        return prefix + n;
    }

    public virtual void Dump()
    {
        Debug.Log("Time = " + System.DateTime.FromOADate(Time));
    }
}
#endregion
