/*
 * Records a session start with its game mode and difficulty. Each enum is stored as one byte after
 * the base fields, and Read casts the bytes back in the same order.
 */
using System;
using System.IO;
using UnityEngine;


public class SessionStartedV0 : ActionV0
{
	public SessionV0.GameMode mode;
	public SessionV0.GameDifficulty difficulty;
	
    public SessionStartedV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
		
		// The casts narrow each enum to a byte; every member of SessionV0's two enums fits in that
		// range.
		byte modeByte = (byte)mode;
		byte difficultyByte = (byte)difficulty;
		
		writer.Write(modeByte);
		writer.Write(difficultyByte);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		mode = (SessionV0.GameMode)reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty)reader.ReadByte();
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		// Two single-byte enums add 2 bytes to the base size.
		return bytesize 
			+ 1//mode
			+ 1//difficulty
			;
    }
    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time)  + " " + "mode = " + mode + " difficulty = " + difficulty);
    }
}
