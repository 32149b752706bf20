/*
 * Records a car purchase. The car string is written right after the base record fields, and Read
 * must take it back in that same position.
 */
using UnityEngine;
using System.IO;

public class BuyCarV0 : ActionV0
{
	private string car;
    public BuyCarV0()
    {
    }
    public override void Write (System.IO.BinaryWriter writer)
    {
        base.Write (writer);
		writer.Write (car);
    }
    public override void Read (System.IO.BinaryReader reader)
    {
        base.Read(reader);
		car = reader.ReadString ();
    }
}
