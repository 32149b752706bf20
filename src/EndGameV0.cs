/*
 * Records a game's end with its result, rank, player count and duration. They are written after
 * the base fields as three 32-bit ints and one float, in a fixed order that Read mirrors.
 */
using System;
using System.IO;
using UnityEngine;


public class EndGameV0 : ActionV0
{
	public int result;
	public int rank;
	public int max_players;
	public float duration;
	
    public EndGameV0()
    {
    }
    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);

		writer.Write (result);
		writer.Write (rank);
		writer.Write (max_players);
		writer.Write (duration);
		
    }
    public override void Read(System.IO.BinaryReader reader)
    {
        base.Read(reader);
		
		result = reader.ReadInt32();
		rank = reader.ReadInt32();
		max_players = reader.ReadInt32();
		duration = reader.ReadSingle();
		
    }
    public override int GetBytesSize()
    {
        int bytesize = base.GetBytesSize();

		// Four 4-byte fields add 16 bytes to the base size.
		return bytesize 
			+ 4 //result
			+ 4 //rank
			+ 4 //max_players
			+ 4 //duration
			;
    }
    public override void Dump()
    {
        // Only the timestamp is logged; result, rank, max_players and duration are not shown.
        Debug.Log("EndGameV0 , Time = " + DateTime.FromOADate(Time));
    }
}
