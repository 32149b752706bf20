/*
 * Records an item spawn. The position is written after the base fields as three floats, followed
 * by a 32-bit item code, and Read mirrors that order.
 */
using System;
using System.IO;
using UnityEngine;


public class ItemSpawnedV0 : ActionV0
{
	public Vector3 pos;
	public int item;
	
    public ItemSpawnedV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
		
		writer.Write(pos.x);
		writer.Write(pos.y);
		writer.Write(pos.z);
		writer.Write(item);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		pos.x = reader.ReadSingle();
		pos.y = reader.ReadSingle();
		pos.z = reader.ReadSingle();
		item = reader.ReadInt32();
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		// Three floats and one int, 4 bytes each, add 16 bytes to the base size.
		return bytesize 
			+ 4 //pos.x
			+ 4 //pos.y
			+ 4 //pos.z
			+ 4; //item
    }
    public override void Dump()
    {
        Debug.Log("Item Spawned , Time = " + DateTime.FromOADate(Time) + " pos = " + pos.x + " " + pos.y + " " + pos.z + " Item is " + item);
    }
}
