using UnityEngine;
using System.IO;
/// <summary>
/// Hat record with no payload; only the base fields are stored.
/// </summary>
public class HatsOffV0 : ActionV0
{
    public HatsOffV0()
    {

    }
    public override void Write(BinaryWriter writer)
    {
        base.Write(writer);
    }

    public override void Read(BinaryReader reader)
    {
        base.Read(reader);
    }
}
