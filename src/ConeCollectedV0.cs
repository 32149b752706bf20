/*
 * Records where a cone was collected. The position is serialized as three floats after the base
 * record fields, and Read consumes them in the same x, y, z order that Write emits them.
 */
using System;
using System.IO;
using UnityEngine;


public class ConeCollectedV0 : ActionV0
{
	public Vector3 pos;
	
    public ConeCollectedV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
		
		writer.Write(pos.x);
		writer.Write(pos.y);
		writer.Write(pos.z);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		pos.x = reader.ReadSingle();
		pos.y = reader.ReadSingle();
		pos.z = reader.ReadSingle();
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		// Three 4-byte floats add 12 bytes to the base size, matching the three ReadSingle calls.
		return bytesize 
			+ 4 //pos.x
			+ 4 //pos.y
			+ 4; //pos.z
    }
    public override void Dump()
    {
        Debug.Log("Cone Collected At , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z);
    }
}
