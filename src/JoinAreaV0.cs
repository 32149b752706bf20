/*
 * Records joining a named area. The area string follows the base fields and is written by
 * BinaryWriter as a 7-bit-encoded length prefix followed by UTF-8 bytes.
 */
using System;
using System.IO;
using UnityEngine;


public class JoinAreaV0 : ActionV0
{
	public string area;
	
    public JoinAreaV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);

		// BinaryWriter.Write(string) throws if area is null, so area must be set before writing.
		writer.Write (area);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		area = reader.ReadString ();
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();
		// GetStringSize has to agree with BinaryWriter's length-prefixed encoding for the total to
		// match the bytes actually written.
		bytesize += GetStringSize(area);

		return bytesize; 
    }
    public override void Dump()
    {
        Debug.Log("JoinAreaV0 , Time = " + DateTime.FromOADate(Time)  + " " + "area = " + area);
    }
}
