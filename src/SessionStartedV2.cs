/*
 * Records a session start with mode, difficulty, car and a private flag. After the base fields it
 * writes two enum bytes, a length-prefixed car string and a flag byte, in an order that Read must
 * mirror exactly.
 */
using System;
using System.IO;
using UnityEngine;


public class SessionStartedV2 : ActionV0
{
	public SessionV0.GameMode mode;
	public SessionV0.GameDifficulty difficulty;
	public string car;
	public bool isPrivate;
	
    public SessionStartedV2()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
		
		byte modeByte = (byte)mode;
		byte difficultyByte = (byte)difficulty;
		// Convert.ToByte turns true into 1 and false into 0. On read, Convert.ToBoolean treats any
		// nonzero byte as true.
		byte isPrivateByte = Convert.ToByte(isPrivate);
		
		writer.Write(modeByte);
		writer.Write(difficultyByte);
		// BinaryWriter.Write(string) throws on null, so car must be set before writing.
		writer.Write(car);
		writer.Write(isPrivateByte);
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		mode = (SessionV0.GameMode)reader.ReadByte();
		difficulty = (SessionV0.GameDifficulty)reader.ReadByte();
		car = reader.ReadString();
		isPrivate = Convert.ToBoolean(reader.ReadByte());
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		// Three fixed single bytes plus the length-prefixed car string; GetStringSize must match
		// BinaryWriter's encoding.
		return bytesize 
			+ 1//mode
			+ 1//difficulty
			+ GetStringSize(car)//car
			+ 1//isPrivate
			;
    }
    public override void Dump()
    {
        Debug.Log("SessinStarted , Time = " + DateTime.FromOADate(Time)  + " " + "mode = " + mode + " difficulty = " + difficulty + " private = " + isPrivate.ToString());
    }
}
